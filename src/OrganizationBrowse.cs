/*
 * Saves the organization profile record from the first row of a request table. The incoming
 * operation is replaced with "update", so every call builds a TbCommonOrganization from the row,
 * takes its content from the xxgg column, stores it through Common_Organization_Base_Insert and
 * returns "true" or "false".
 */
using BusinessRule;
using DapperExtensions;
using DBComTables;
using DBComTables.Common;
using Model;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 组织机构控制器
    /// </summary>
    public class OrganizationBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            EasyUiTree myTree = new EasyUiTree();
            DataSet ds = new DataSet();
            string IID = "";
            DataRow dr = Data.Rows[0];
            StringBuilder sql = new StringBuilder();
            // Because of this assignment the add branch below is never reached and the caller's
            // OpType has no effect.
            OpType = "update";
            TbCommonOrganization Model = new TbCommonOrganization();
            if (OpType == "add" || OpType == "update")
            {
                Model = BaseModel<TbCommonOrganization>.ToModel(dr);
                // xxgg must be a column of the row, or the indexer throws here before any try
                // block.
                Model.Content = dr["xxgg"].ToString();
            }
            switch (OpType)
            {
                case "add":
                        try
                        {
                            new TWBusinRule(Bp.LoginSQLConnStr).Common_Organization_Base_Insert(ref Model);
                        IID = Model.IID.ToString();
                            result = "true";
                        }
                        catch
                        {
                            result = "false";
                        }
                    break;
                case "update":
                    try
                    {
                        // iid must also be present; a missing column throws inside the try and
                        // returns "false".
                        IID = dr["iid"].ToString();
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_Organization_Base_Insert(ref Model);
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;

               
            }
            return result;
        }

    }
}
