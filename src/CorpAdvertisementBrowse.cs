/*
 * Serves add, update, delete and search for the logged-in corporation's advertisements, using the
 * first row of the request table as input. An entity is built from that row for every operation,
 * with CorpID forced to the login's corporation and the advertisement type fixed to "1001". It is
 * then passed to the business rule for insert or update. Delete uses only the AdvsID column, and
 * search returns a page of Tb_Corp_Advertisement rows as EasyUI grid JSON. Writes report "true" or
 * "false", and unknown operations return an empty string.
 */
using System;
using System.Linq;
using System.Text;
using DBComTables.Corp;
using System.Data;
using System.Text;
using System.Web.Script.Serialization;
using System.Web;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.XSSF.UserModel;
using ICSharpCode.SharpZipLib.Zip;
using KernelDev;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using System.Web;
using Common;
 
namespace Libraries
{
    public class CorpAdvertisementBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string Json = string.Empty;
            int intRecordCount, intPageCount;
            EasyUiTree easyTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // An empty request table throws here, before any branch.
            DataRow dr = Data.Rows[0];
            StringBuilder myStringBuilder = new StringBuilder();

            string Advsid = string.Empty;
            #region 填充实体
            string AdvsName = string.Empty;
            if (Data.Columns.Contains("AdvsID"))
            {
                Advsid = dr["AdvsID"].ToString();
            }
            if (Data.Columns.Contains("AdvsName"))
            {
                AdvsName = dr["AdvsName"].ToString();
            }
            TbCorpAdvertisement tbCorpAdvertisement = new TbCorpAdvertisement();
            // Mapping runs for delete and search as well, even though those rows may carry only an
            // id or paging and filter columns.
            tbCorpAdvertisement = Libraries.BaseModel<TbCorpAdvertisement>.ToModel(Data.Rows[0]);
            // Replacing CorpID ties every insert and update to the caller's corporation, whatever
            // value the row sent.
            tbCorpAdvertisement.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            //广告类型
            tbCorpAdvertisement.AdvsType = "1001";
           
            #endregion

            switch (OpType)
            {
                case "add":
                    try
                    {
                        // The business rule here is built without a connection string, while
                        // search reads the "SQLContionString" setting directly.
                        new BusinessRule.TWBusinRule().Corp_Advertisement_Base_Insert(ref tbCorpAdvertisement);
                        Json = "true";
                    }
                    catch
                    {

                        Json = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_Advertisement_Base_Update(ref tbCorpAdvertisement);
                        Json = "true";

                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        // Advsid is empty when the AdvsID column is missing, and it is converted
                        // with AppGlobal.StrToLong.
                        new BusinessRule.TWBusinRule().Corp_Advertisement_Base_Delete(AppGlobal.StrToLong(Advsid));
                        Json = "true";
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "search":
                    // The login corporation id is formatted in as its raw string here, not through
                    // StrToInt as it is for the entity.
                    myStringBuilder.Append(string.Format(" AND CorpID = {0} ", Bp.LoginCorpID));
                    
                    if (AdvsName.ToString().Trim() != string.Empty)
                    {
                        myStringBuilder.Append(" And AdvsName like '%" + AppGlobal.ChkStr(AdvsName.ToString().Trim()) + "%'");
                    }
                    string tabname = "Tb_Corp_Advertisement";

                    // The "page" and "rows" columns must be present and numeric; results are
                    // sorted and keyed on AdvsID.
                    ds = Libraries.BaseGetData.GetList(AppKDev.AppWebSettings("SQLContionString").ToString(), out  intRecordCount, out  intPageCount, myStringBuilder.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "AdvsID", 1, tabname, "AdvsID");
                    Json = Libraries.JSONHelper.ToEasyUiGrid(ds);
                    break;
            }
            return Json;


        }
    }
}
