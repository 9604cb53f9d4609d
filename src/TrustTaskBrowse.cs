/*
 * Saves a trust task from the first row of the request and reports "true" or "false". Because
 * OpType is overwritten with "update" before use, every call builds the model and takes the update
 * branch. That branch calls the business-rule insert routine.
 */
using System.Text;
using Libraries;
using System.Data;
using DBComTables.Common;

namespace Libraries
{
    public class TrustTaskBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {

            string strResult = "";
            EasyUiTree res_Tree = new EasyUiTree();
            DataSet ds_Result = new DataSet();
            string iID = "";
            DataRow dataRow0 = Data.Rows[0];
            StringBuilder filter = new StringBuilder();
            OpType = "update";
            TbCommonTrustTask model = new TbCommonTrustTask();
            if (OpType == "add" || OpType == "update")
            {
                // ToModel maps the row's columns onto the task, and Content is then taken from the
                // xxgg column, so the row must have that column or the indexer throws.
                model = BaseModel<TbCommonTrustTask>.ToModel(dataRow0);
                model.Content = dataRow0["xxgg"].ToString();
            }
            switch (OpType)
            {
                case "add":
                    try
                    {
                        BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                        h1.Common_TrustTask_Base_Insert(ref model);
                        iID = model.IID.ToString();
                        strResult = "true";
                    }
                    catch
                    {
                        strResult = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        // Reading iid inside the try means a missing column is caught and reported
                        // as "false".
                        iID = dataRow0["iid"].ToString();
                        BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                        h1.Common_TrustTask_Base_Insert(ref model);
                        strResult = "true";
                    }
                    catch
                    {
                        strResult = "false";
                    }
                    break;
            }
            return strResult;
        }
    }
}
