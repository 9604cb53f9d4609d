/*
 * Maintains room-state definitions and keeps a link row between each state and every community.
 * Operate dispatches Del, List and Save, and each of them reads the first row of the incoming
 * table. Save writes the room state first and then, for each community not marked deleted, updates
 * or inserts the matching room-state-community row, so the link rows use the state number that has
 * just been settled. List pages through non-deleted states ordered by SortNum. Del reports any
 * failure as "false" instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Common;
using System.Web;
using HM.DBUtility;
using DBComTables.House;
using BusinessRule;
using DBComTables.Sys;
using System.Data.SqlClient;

namespace Libraries
{
    /// <summary>
    /// CorpRoomState 的摘要说明
    /// </summary>
    public class CorpRoomState : PubInfo
    {
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, System.Data.DataTable Data)
        {
            string ret = "";

            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();

            DataRow dr = Data.Rows[0];
            StringBuilder sb = new StringBuilder();

            switch (OpType)
            {
                #region 2-1、房号状态
                case "Del":  //马上删除
                    ret = Del(Data);
                    break;
                case "List":  //查询列表
                    ret = List(Data);
                    break;
                case "Save":  //保存
                    ret = Save(Data);
                    break;
                    #endregion
            }
            return ret;
        }

        #region 2-1、房号状态
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            try
            {
                DataRow dr = Data.Rows[0];
                // RoomState is parsed with AppGlobal.StrToInt, and any exception from the parse or
                // the delete is caught and returned as "false".
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomState_Delete(AppGlobal.StrToInt(dr["RoomState"].ToString()));
                return "true";
            }
            catch(Exception ex)
            {
                return "false";
            }     
        }

        /// <summary>
        /// 清单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // Soft-deleted rows are excluded, and a null IsDelete counts as not deleted.
            string WhereSql = "  and isnull(IsDelete,0) = 0 ";
            // Each pair names a request column and its type for BaseFun.ConvertSearchSql, which
            // turns the StateName value into an extra search condition.
            string[,] Sql = { { "StateName", "string" } };
            WhereSql = WhereSql + BaseFun.ConvertSearchSql(dr, Sql);
            int PageCount;
            int RecordCount;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RecordCount, WhereSql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortNum", 0, "Tb_HSPR_RoomState", "RoomState");
            string result = JSONHelper.ToEasyUiGrid(ds);
            return result;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            TbHSPRRoomState RoomState = new TbHSPRRoomState();
            RoomState = BaseModel<TbHSPRRoomState>.ToModel(dr);

            //1- 检查所有小区
            TbHSPRCommunity model = new TbHSPRCommunity();
            // The community list is read once, before the edit or insert branch is chosen, and
            // both loops below reuse it.
            model.SQLEx = " and Isdelete = 0";
            DataTable Comm = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_Base_Filter(ref model);


            // Only edit updates the state; every other OpType inserts a new one.
            if (dr["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomState_Update(ref RoomState);

                // On edit, every active community gets HSPR_RoomStateComm_Update with the same
                // RoomState number, so its link row follows the edited state.
                if (Comm.Rows.Count > 0)
                {
                    for (int i = 0; i < Comm.Rows.Count; i++)
                    {
                        TbHSPRRoomStateComm RoomStateComm = new TbHSPRRoomStateComm();
                        RoomStateComm.CommID = AppGlobal.StrToInt(Comm.Rows[i]["CommID"].ToString());
                        RoomStateComm.RoomState = RoomState.RoomState;
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomStateComm_Update(ref RoomStateComm);
                    }
                }
            }
            else
            {
                // When the request carries no RoomState number, a new one is taken from
                // HSPR_RoomState_GetMaxNum before the insert; otherwise the number supplied in the
                // row is kept.
                if (dr["RoomState"].ToString() == "")
                {
                    RoomState.RoomState = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomState_GetMaxNum();
                }

                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomState_Insert(ref RoomState);


                // After the insert, one link row per active community is inserted with
                // RoomState.RoomState; for example, three communities give three link rows, and no
                // communities give none.
                if (Comm.Rows.Count > 0)
                {
                    for (int i = 0; i < Comm.Rows.Count; i++)
                    {
                        TbHSPRRoomStateComm RoomStateComm = new TbHSPRRoomStateComm();
                        RoomStateComm.CommID = AppGlobal.StrToInt(Comm.Rows[i]["CommID"].ToString());
                        RoomStateComm.RoomState = RoomState.RoomState;
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomStateComm_Insert(RoomStateComm);
                    }
                }
            }


            return "true";
        }
        #endregion 2-1、房号状态

    }
}
