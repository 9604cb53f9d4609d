/*
 * Answers a lookup by turning a province into its cities or a city into its districts, returned as
 * JSON. Operate reads the first row of the incoming table and, for Search, passes the trimmed
 * Province value, or else the City value, to getCity, which filters the matching list query and
 * serializes its first table.
 */
using System;
using System.Data;
using System.Linq;

namespace Libraries
{
    public class CsCityConfiguration : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string sRet = "";
            EasyUiTree eutree = new EasyUiTree();

            DataSet ds = new DataSet();
            // The table must hold at least one row, and only row 0 is read.
            DataRow dr = Data.Rows[0];
            switch (OpType)
            {
                // Save, Edit, Delete and unknown operations return an empty string.
                case "Save":
                    break;
                case "Search":
                    // Province wins when both columns hold text, and if both are blank the result
                    // stays empty.
                    if (Data.Columns.Contains("Province") && dr["Province"].ToString().Trim() != "")
                    {
                        sRet = getCity("Province",dr["Province"].ToString().Trim());
                    }
                    else if (Data.Columns.Contains("City") && dr["City"].ToString().Trim() != "")
                    {
                        sRet = getCity("City", dr["City"].ToString().Trim());
                    }
                    break;
                case "Edit":
                    break;
                case "Delete":
                    break;
                default:
                    break;
            }
            return sRet;
        }

        public string getCity(string type,string value)
        {
            DataTable dt = new DataTable();
            // Single quotes are doubled because the value is placed inside a quoted filter string,
            // so O'Brien becomes O''Brien.
            string safeValue = value == null ? null : value.Replace("'", "''");
            switch (type)
            {
                case "Province":
                    dt = new HM.BLL.Pm.Bll_Tb_City().GetList("ProName='" + safeValue + "'").Tables[0];
                    break;
                case "City":
                    dt = new HM.BLL.Pm.Bll_Tb_District().GetList("CityName='" + safeValue + "'").Tables[0];
                    break;
                // An unknown type keeps the empty DataTable, which is still serialized.
                default:
                    break;
            }

            return JSONHelper.FromDataTable(dt);
        }
    }
}
