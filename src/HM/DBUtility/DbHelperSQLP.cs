/*
 * Exposes ELBELIA's per-connection-string helper under the HM namespace; the constructor only
 * forwards the string and the class adds no members.
 */
namespace HM.DBUtility
{
    /// <summary>
    /// ADO.NET 数据访问：同 ELBELIA.DBUtility.DbHelperSQLP（一个实例对应一个连接字符串）。
    /// </summary>
    public class DbHelperSQLP : ELBELIA.DBUtility.DbHelperSQLP
    {
        public DbHelperSQLP(string connectionString) : base(connectionString)
        {
        }
    }
}
