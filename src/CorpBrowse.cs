/*
 * Inserts or updates system corporation records built from the first row of the request table,
 * answering "true" or "false".
 */
using System.Text;
using System.Data;
using DBComTables.Corp;

namespace Libraries
{
    public class CorpBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string str = "";
            DataSet ds = new DataSet();
            // An empty request table throws here, before any branch.
            DataRow dr = Data.Rows[0];
            StringBuilder sSQl = new StringBuilder();


            TbSystemCorp tbSystemCorp = new TbSystemCorp();
            if (OpType == "add" || OpType == "update")
            {
                // The row is mapped into an entity only for add and update, so other operations
                // read no columns from it.
                tbSystemCorp = Libraries.BaseModel<TbSystemCorp>.ToModel(dr);
            }
            switch (OpType)
            {
                case "add":
                    try
                    {
                        // Any exception from the business rule becomes "false", and the reason is
                        // not passed back to the caller.
                        new BusinessRule.TWBusinRule().System_Corp_Base_Insert(ref tbSystemCorp);
                        str = "true";
                    }
                    catch
                    {
                        str = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule().System_Corp_Base_Update(ref tbSystemCorp);
                        str = "true";
                    }
                    catch
                    {
                        str = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        str = "true";
                    }
                    catch
                    {
                        str = "false";
                    }
                    break;
            }

            return str;
        }
    }
}
