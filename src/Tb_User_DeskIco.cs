/*
 * Carries an id and a user value as two string properties, with no validation or conversion.
 */
namespace Libraries
{
    public class Tb_User_DeskIco
    {
        /// <summary>
        /// Both backing fields stay null until their setters run.
        /// </summary>
        private string _id;
        private string _uservalue;
        public string Id
        {
            set { _id = value; }
            get { return _id; }
        }
        public string UserValue
        {
            set { _uservalue = value; }
            get { return _uservalue; }
        }
    }
}
