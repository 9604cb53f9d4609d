/*
 * Returns the connection string of a community's charge main database by asking
 * BasePage.GetBurstConnection for the "Charge" and "Main" entries of that community.
 */
namespace Libraries.核心
{
    /// <summary>
    /// 小区所在分库 (收费主库) 的连接串
    /// </summary>
    public static class Burst
    {
        public static string GetCommBurstConnectonStr(string CommID, string CorpID)
        {
            return new BasePage().GetBurstConnection(CommID, "Charge", "Main");
        }
    }
}
