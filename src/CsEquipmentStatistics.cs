/*
 * Defines a PubInfo subclass whose Operate override ignores its operation type and data and always
 * returns an empty string.
 */
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.Model.Eq;
using ELBELIA.BLL.Eq;
using BusinessRule;
using Common;
using System.Transactions;

namespace Libraries
{
    public class CsEquipmentStatistics:PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            return "";
        }
    }
}
