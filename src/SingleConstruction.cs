/*
 * Handles list, save and delete requests for single construction records, dispatching on OpType.
 * The RenoID field is set from the request row before dispatch and is stamped onto new records by
 * Insert. Insert adds a record when SingleConstructionID is empty and updates it otherwise,
 * turning any exception into 0. Operate maps results to "true" or "false" strings or to EasyUI
 * grid JSON.
 */
using System;
using System.Text;
using System.Data;
using TWTools;
using HM.Model.HSPR;
namespace Libraries
{
    /// <summary>
    /// 单项工程
    /// </summary>
    public class SingleConstruction : PubInfo
    {

        /// <summary>
        /// Shared between Operate and Insert. If a request lacks a RenoID column, the value from an
        /// earlier call on the same instance is kept.
        /// </summary>
        string RenoID = string.Empty;
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            int count = 0, pageCount = 0;
            string res = "";

            DataRow Row = Data.Rows[0];
            DataSet ds = new DataSet();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            string RoomCode = string.Empty;
            string RoomName = string.Empty;

            string SingleConstructionID = string.Empty;
            if (Data.Columns.Contains("SingleConstructionID"))
            {
                SingleConstructionID = Row["SingleConstructionID"].ToString();
            }

            if (Data.Columns.Contains("RenoID"))
            {
                RenoID = Row["RenoID"].ToString();
            }

            // An OpType not listed here returns an empty string.
            switch (OpType)
            {
                case "GetList":

                    // Lists records that are not deleted, optionally for one RenoID, and also
                    // stores the condition in Bp.LoginExcelSQL.
                    strSql.Append(" and isnull(IsDelete,0)!=1");
                    if (!string.IsNullOrEmpty(RenoID))
                        strSql.Append(" and RenoID = '" + RenoID.Replace("'", "''") + "'");
                    ds = new HM.BLL.HSPR.Bll_Tb_HSPR_SingleConstruction().GetList(ref count, ref pageCount, strSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "SingleConstructionID", 1);
                    res = JSONHelper.ToEasyUiGrid(ds);
                    Bp.LoginExcelSQL = strSql.ToString();

                    break;
                // Despite the name, this branch also handles edits, since Insert updates when an
                // ID is supplied.
                case "Insert":   // AddOrEdit
                    if (Insert(Row) > 0)
                        res = "true";
                    else
                        res = "false";
                    break;
                // Any exception from Delete becomes "false".
                case "deletes":
                    try
                    {
                        new HM.BLL.HSPR.Bll_Tb_HSPR_SingleConstruction().Delete(SingleConstructionID);
                        res = "true";
                    }
                    catch (Exception)
                    {
                        res = "false";
                    }
                    break;
            }
            return res;
        }
        /// <summary>
        /// 插入新单项工程
        /// </summary>
        int Insert(DataRow Row)
        {
            int re = 0;
            Tb_HSPR_SingleConstruction Model = new Tb_HSPR_SingleConstruction();
            // The new instance above is replaced by the model that ToModel maps from the row's
            // columns.
            Model = BaseModel<Tb_HSPR_SingleConstruction>.ToModel(Row);
            // An empty ID marks a new record. It gets a new GUID plus RenoID, organ code and
            // community from the current login.
            if (String.IsNullOrEmpty(Model.SingleConstructionID))
            {
                Model.SingleConstructionID = Guid.NewGuid().ToString();
                Model.RenoID = this.RenoID;
                Model.OrganCode = Bp.LoginOrganCode;
                Model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                try
                {
                    re = new HM.BLL.HSPR.Bll_Tb_HSPR_SingleConstruction().Add(Model);

                }
                catch (Exception)
                {
                    re = 0;
                }
            }
            else
            {
                try
                {
                    // Updates save the model as mapped from the row, without setting RenoID,
                    // OrganCode or CommID. Any exception yields 0, so Operate reports "false".
                    re = new HM.BLL.HSPR.Bll_Tb_HSPR_SingleConstruction().Update(Model);

                }
                catch (Exception)
                {
                    re = 0;
                }
            }
            return re;
        }



    }
}
