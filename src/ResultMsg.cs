/*
 * Carries a numeric result code and its message text.
 */
namespace Libraries
{
    public class ResultMsg
    {
        public int code { get; set; }
        public string msg { get; set; }
    }
}
