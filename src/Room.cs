/*
 * Serves room requests for the login community: building trees (checked first for duplicate room
 * numbers), unit and floor lists, single-room lookup, attachments, batch room-state changes with
 * progress, and customer logs. Operate reads the first row of Data and dispatches on OpType to one
 * private helper per case. Batch progress lives in a Tb_Task row keyed by user code and task name.
 * CreateRoomStateProgress resets or inserts it, UpdateRoomStateProgress advances it per room, and
 * RoomStateTakeProgress reads it back. Tree results come back as "true|" plus tree JSON, or
 * "false|" plus duplicate room signs.
 */
using BusinessRule;
using BusinessRule.House;
using Dapper;
using DapperExtensions;
using ELBELIA.BOCOM.Entity;
using ELBELIA.DBUtility;
using ELBELIA.Model.Task;
using ELBELIA.Tenement.BLL;
using ELBELIA.Tenement.BLL.House;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Libraries
{
    public class Room : PubInfo
    {
        /// <summary>
        /// Each case reads its own columns from the first row, so a column missing for the chosen
        /// OpType throws. An unknown OpType returns an empty string.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string strMsg = "";
            DataRow Row = Data.Rows[0];
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            StringBuilder tmpHint = new StringBuilder();
            switch (OpType)
            {
                case "LoadBuildTree"://楼栋树, 先查序号重复
                    // The tree is loaded only when CheckTree finds no duplicate room numbers.
                    // Otherwise the hint list is returned after "false|".
                    if (CheckTree(iCommID, Row["BuildSNum"].ToString(), ref tmpHint))
                        LoadBuildTree(iCommID, Row["BuildSNum"].ToString(), ref strMsg);
                    else
                        strMsg = "false|" + tmpHint.ToString();
                    break;
                case "LoadNewBuildTree"://多个楼栋的树
                    if (NewCheckTree(iCommID, Row["BuildSNums"].ToString(), ref tmpHint))
                        LoadNewBuildTree(iCommID, Row["BuildSNums"].ToString(), ref strMsg);
                    else
                        strMsg = "false|" + tmpHint.ToString();
                    break;
                case "GetUnitOrFloorList"://单元或层列表
                    strMsg = GetUnitOrFloorList(Row);
                    break;
                case "GetRoomByID"://房屋信息
                    strMsg = JSONHelper.FromDataTable(getRoomByID(Row["RoomID"].ToString()));
                    break;
                case "SaveAdjunct"://房屋附件
                    SaveAdjunct(AppGlobal.StrToLong(Row["RoomID"].ToString()), JSONHelper.JsonToObject<List<UpLoadFileInfo>>(Row["Files"].ToString()));
                    strMsg = "true";
                    break;
                case "SaveRoomState"://房屋状态审核, 带进度
                    // Empty entries are dropped, so "12,,15," gives two ids. With no ids the loop
                    // never runs, the progress record is only reset, and "0" is returned.
                    string[] RoomIDs = Row["RoomIDs"].ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    int IsAudits = 0;
                    // The record must exist before the loop, because UpdateRoomStateProgress only
                    // updates rows already there for this user and task name.
                    CreateRoomStateProgress();
                    for (int i = 0; i < RoomIDs.Length; i++)
                    {
                        SaveRoomState(iCommID, AppGlobal.StrToLong(RoomIDs[i]), Row["RoomState"].ToString(), Row["ChageMemo"].ToString(), Row["ChangeDate"].ToString(), ref IsAudits);
                        UpdateRoomStateProgress(i + 1, RoomIDs.Length);
                    }
                    // The result is the sum, as text, of the values HSPR_RoomState_InsUpdate
                    // returned, one per saved room.
                    strMsg = IsAudits.ToString();
                    break;
                case "RoomStateTakeProgress"://进度
                    strMsg = RoomStateTakeProgress(Data);
                    break;
                case "SaveCustomerLog"://客户日志
                    SaveCustomerLog(Row["LogType"].ToString(), Row["LogMemo"].ToString(), Row["CustID"].ToString());
                    strMsg = "true";
                    break;
            }
            return strMsg;
        }

        /// <summary>
        /// 保存房屋附件
        /// </summary>
        /// <param name="RoomID"></param>
        /// <param name="listFile"></param>
        private void SaveAdjunct(long RoomID, List<UpLoadFileInfo> listFile)
        {
            // DeleteMain runs for the room before any insert, and each file in listFile is then
            // inserted. An empty list therefore only performs the delete.
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomAdjunct_Base_DeleteMain(RoomID);
            listFile.ForEach(file =>
            {
                DBComTables.House.TbHSPRRoomAdjunct adjunct = new DBComTables.House.TbHSPRRoomAdjunct();
                adjunct.AdjunctCode = file.AdjunctCode;
                adjunct.RoomID = RoomID;
                adjunct.AdjunctName = file.AdjunctName;
                adjunct.FilPath = file.FilPath;
                // The extension keeps its dot and is taken from the last dot: "plan.v2.pdf" gives
                // ".pdf", and a name without a dot gives "".
                int dotIndex = file.AdjunctName.LastIndexOf('.');
                adjunct.FileExName = dotIndex >= 0 ? file.AdjunctName.Substring(dotIndex, file.AdjunctName.Length - dotIndex) : "";
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomAdjunct_Base_Insert(adjunct);
            });
        }

        /// <summary>
        /// 检查楼栋下房屋序号是否重复
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="BuildSNum"></param>
        /// <param name="tmpHint"></param>
        /// <returns></returns>
        private bool CheckTree(int iCommID, string BuildSNum, ref StringBuilder tmpHint)
        {
            bool isValid = true;
            int iBuildSNum = AppGlobal.StrToInt(BuildSNum.ToString());
            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_TreeCheckFilter(iCommID, iBuildSNum);
            // Any row returned by HSPR_Room_TreeCheckFilter counts as a duplicate and fails the
            // check.
            if (dt.Rows.Count > 0)
            {
                isValid = false;
                tmpHint.Append("以下房屋的序号重复:<br>");
                int count = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    count++;
                    tmpHint.Append(dr["RoomSign"].ToString() + "<br>");
                    // The break comes after the append, so at most 31 room signs are listed: the
                    // 31st is added, then the loop stops.
                    if (count > 30)
                    {
                        break;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// 加载楼栋树
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="BuildSNum"></param>
        /// <param name="Result"></param>
        private void LoadBuildTree(int iCommID, string BuildSNum, ref string Result)
        {
            int iBuildSNum = AppGlobal.StrToInt(BuildSNum.ToString());
            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_TreeFilter(iCommID, iBuildSNum);
            EasyUiTree tree = new EasyUiTree();
            // AcceptChanges marks every row unchanged before the table is turned into tree JSON.
            dt.AcceptChanges();
            // Nodes link BuildTreeCode to PrentBuildTreeCode from the empty root code. BuildSNum,
            // UnitSNum and FloorSNum are carried into each node.
            Result = tree.GetTreeJsonByTable(dt, "BuildTreeCode", "BuildTreeName", "PrentBuildTreeCode", "", "BuildSNum,UnitSNum,FloorSNum");
            Result = "true|" + Result;
        }

        /// <summary>
        /// 检查多个楼栋下房屋序号是否重复
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="BuildSNums"></param>
        /// <param name="tmpHint"></param>
        /// <returns></returns>
        private bool NewCheckTree(int iCommID, string BuildSNums, ref StringBuilder tmpHint)
        {
            bool isValid = true;
            // Same check as CheckTree across several buildings, except that BuildSNums is passed
            // as the raw comma string, not converted to a number.
            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_NewTreeCheckFilter(iCommID, BuildSNums.ToString());
            if (dt.Rows.Count > 0)
            {
                isValid = false;
                tmpHint.Append("以下房屋的序号重复:<br>");
                int count = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    count++;
                    tmpHint.Append(dr["RoomSign"].ToString() + "<br>");
                    if (count > 30)
                    {
                        break;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// 加载多个楼栋的树
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="BuildSNums"></param>
        /// <param name="Result"></param>
        private void LoadNewBuildTree(int iCommID, string BuildSNums, ref string Result)
        {
            // This tree query uses ContionString_Burst_Charge_Main, whereas NewCheckTree and the
            // single-building methods use LoginSQLConnStr.
            DataTable dt = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_Building_NewTreeFilter(iCommID, BuildSNums);
            EasyUiTree tree = new EasyUiTree();
            dt.AcceptChanges();
            Result = tree.GetTreeJsonByTable(dt, "BuildTreeCode", "BuildTreeName", "PrentBuildTreeCode", "", "BuildSNum,UnitSNum,FloorSNum");
            Result = "true|" + Result;
        }

        /// <summary>
        /// 保存房屋状态
        /// </summary>
        /// <param name="CommID"></param>
        /// <param name="RoomID"></param>
        /// <param name="NewRoomState"></param>
        /// <param name="ChageMemo"></param>
        /// <param name="ChangeDate"></param>
        /// <param name="IsAudits"></param>
        private void SaveRoomState(int CommID, long RoomID, string NewRoomState, string ChageMemo, string ChangeDate, ref int IsAudits)
        {
            //----保存房屋状态及其日志
            if (RoomID != 0)
            {
                // Ids that convert to 0 skip this whole step. ChangeDate is parsed with
                // Convert.ToDateTime, which throws on text it cannot read. Nothing catches it
                // here, so the batch in Operate stops at that room, with earlier rooms already
                // saved.
                int IsAuditTmp = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_RoomState_InsUpdate(CommID, RoomID, AppGlobal.StrToInt(NewRoomState), Bp.LoginUserCode, ChageMemo, Convert.ToDateTime(ChangeDate));
                IsAudits += IsAuditTmp;

                DBComTables.House.TbHSPRCustomerLive custliveTmp = new DBComTables.House.TbHSPRCustomerLive();
                // Customer live rows are filtered to this RoomID through SQLEx.
                custliveTmp.SQLEx = "and RoomID =" + RoomID.ToString() + " ";

                DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustomerLive_Base_Filter(ref custliveTmp);
                if (dt.Rows.Count > 0)
                {
                    long custid = 0;
                    // Each linked customer row gets UpdateCust_RoomSign after the state change, so
                    // a customer listed twice is updated twice.
                    for (int custid1 = 0; custid1 < dt.Rows.Count; custid1++)
                    {
                        custid = AppGlobal.StrToLong(dt.Rows[custid1]["CustID"].ToString());

                        AppGlobal.UpdateCust_RoomSign(CommID, custid, Bp.LoginSQLConnStr);
                    }
                }
                dt.Dispose();
            }
        }

        /// <summary>
        /// 创建房屋状态进度条
        /// </summary>
        private void CreateRoomStateProgress()
        {
            // A fresh task with Amount 100 and Curr 0 is prepared, but it is inserted only when no
            // row exists yet for this user code and task name.
            Tb_Task t = new Tb_Task();
            t.Id = Guid.NewGuid().ToString();
            t.UserCode = Bp.LoginUserCode.ToString();
            t.StartDate = DateTime.Now;
            t.TaskName = "生成房屋状态审核";
            t.MessageInfo = "初始化";
            t.SqlEx = "";
            t.Amount = 100;
            t.Curr = 0;
            t.IsComplete = 0;
            System.Data.IDbConnection cnn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main);
            cnn.Open();
            // Only the user code has its quotes doubled, since the task name is the fixed text set
            // above.
            DataTable dttable = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + t.UserCode.ToString().Replace("'", "''") + "' AND TaskName='" + t.TaskName.ToString() + "'").Tables[0];
            if (dttable.Rows.Count > 0)
            {
                string str2 = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                // Only the first existing row is reloaded by Id and reset to Curr 0, not complete,
                // with a new message. Other rows with the same user and task name are left as they
                // are.
                Tb_Task tt = Enumerable.SingleOrDefault(cnn.Query<Tb_Task>(str2, new { Id = dttable.Rows[0]["Id"].ToString() }));
                tt.Curr = 0;
                tt.IsComplete = 0;
                tt.MessageInfo = "初始化报表";
                cnn.Update(tt);
            }
            else
            {
                cnn.Insert(t);
            }
            cnn.Close();
            cnn.Dispose();
        }

        /// <summary>
        /// 更新初始化报表进度条 
        /// </summary>
        private void UpdateRoomStateProgress(int RoomCount, int AllCount)
        {
            string TaskName = "生成房屋状态审核";
            string UserCode = Bp.LoginUserCode;
            // Integer percentage: with 3 rooms the successive calls give 33, 66 and 100. AllCount
            // is never 0 from Operate, since this runs only inside the loop over at least one id.
            int curNum = RoomCount * 100 / AllCount;

            // Completion is flagged only at exactly 100, which happens on the last room, where
            // RoomCount equals AllCount.
            int isComplete = curNum == 100 ? 1 : 0;

            string msgInfo = "正在创建第" + RoomCount.AsString() + "个房屋审核,共" + AllCount.AsString() + "个";

            using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main))
            {
                // Parameters are bound by Dapper, and every Tb_Task row matching the user code and
                // task name is updated.
                conn.Execute("Update Tb_Task set Curr=@Curr,IsComplete=@IsComplete,MessageInfo=@MessageInfo where UserCode=@UserCode AND TaskName=@TaskName",
                    new { Curr = curNum, IsComplete = isComplete, MessageInfo = msgInfo, UserCode = UserCode, TaskName = TaskName });
            }
        }

        /// <summary>
        /// 取得初始化报表进度条
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string RoomStateTakeProgress(DataTable Data)
        {
            DataRow r = Data.Rows[0];
            Tb_Task t = new Tb_Task();
            t.Id = Guid.NewGuid().ToString();
            t.UserCode = Bp.LoginUserCode.ToString();
            t.StartDate = DateTime.Now;
            t.TaskName = "生成房屋状态审核";

            System.Data.IDbConnection cnn = new System.Data.SqlClient.SqlConnection(Bp.LoginSQLConnStr);


            // Reads every task row for the login user and this task name from the
            // ContionString_Burst_Charge_Main database, which the progress methods write to, and
            // returns them as JSON.
            DataTable dttable = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + t.UserCode.ToString().Replace("'", "''") + "' AND TaskName='" + t.TaskName.ToString() + "'").Tables[0];

            return JSONHelper.FromDataTable(dttable);
        }

        /// <summary>
        /// 通过ID取得房屋信息
        /// </summary>
        /// <param name="RoomID"></param>
        /// <returns></returns>
        private DataTable getRoomByID(string RoomID)
        {
            int RecordCount;
            int PagesCount;
            int pListNO = 1;
            int pPageSize = 1;
            string SqlExtend = string.Empty;

            // GetList is asked for page 1 with size 1. With an empty RoomID no filter is added, so
            // the result is the single row of that unfiltered page rather than an empty table.
            if (!string.IsNullOrEmpty(RoomID))
            {
                SqlExtend = SqlExtend + " AND RoomID = " + AppGlobal.StrToLong(RoomID);
            }
            DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out RecordCount, out PagesCount, SqlExtend.ToString(),
               pListNO, pPageSize, "RoomID", 0, "Tb_HSPR_Room", "RoomID").Tables[0];
            return dt;

        }
        
        /// <summary>
        /// 获取楼栋单元或楼层列表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetUnitOrFloorList(DataRow dr)
        {
            //传入条件
            int SelType = AppGlobal.StrToInt(dr["SelType"].ToString());                  //类型(0      单元  1 层)

            // RegionSNum and BuildSNum must exist as columns. UnitSNum is optional and is used
            // only for the floor list.
            string RegionSNum = dr["RegionSNum"].ToString();        //小区
            string BuildSNum = dr["BuildSNum"].ToString();        //楼栋
            string UnitSNum = "";
            if (dr.Table.Columns.Contains("UnitSNum"))
            {
                UnitSNum = dr["UnitSNum"].ToString();        //单元
            }

            string conditions_1 = "";
            string conditions_2 = "";
            string conditions_3 = "";

            //小区条件
            if (!string.IsNullOrWhiteSpace(RegionSNum))
            {
                // Only a comma after the first character splits the value; a comma at index 0
                // leaves the whole string as one value. Each part has its quotes doubled and is
                // wrapped in quotes, so "A1,A2" becomes 'A1','A2' once the trailing comma is
                // trimmed.
                if (RegionSNum.IndexOf(',') > 0)
                {
                    foreach (string s in RegionSNum.Split(','))
                    {
                        conditions_1 = conditions_1 + "'" + s.Replace("'", "''") + "',";
                    }
                }
                else
                {
                    conditions_1 = "'" + RegionSNum.Replace("'", "''") + "'";
                }
                conditions_1 = conditions_1.Trim(',');
            }
            //楼栋条件
            if (!string.IsNullOrWhiteSpace(BuildSNum))
            {
                if (BuildSNum.IndexOf(',') > 0)
                {
                    foreach (string s in BuildSNum.Split(','))
                    {
                        conditions_2 = conditions_2 + "'" + s.Replace("'", "''") + "',";
                    }
                }
                else
                {
                    conditions_2 = "'" + BuildSNum.Replace("'", "''") + "'";
                }
                conditions_2 = conditions_2.Trim(',');
            }
            //单元条件
            if (!string.IsNullOrWhiteSpace(UnitSNum))
            {
                if (UnitSNum.IndexOf(',') > 0)
                {
                    foreach (string s in UnitSNum.Split(','))
                    {
                        conditions_3 = conditions_3 + "'" + s.Replace("'", "''") + "',";
                    }
                }
                else
                {
                    conditions_3 = "'" + UnitSNum.Replace("'", "''") + "'";
                }
                conditions_3 = conditions_3.Trim(',');
            }

            StringBuilder sbSQL = new StringBuilder();

            #region 取单元或层列表

            if (SelType == 0)
            {
                sbSQL.Clear();
                sbSQL.Append("SELECT *,");
                sbSQL.Append(" CASE WHEN LEN(ISNULL(UnitName,'')) > 0 THEN UnitName ");
                // The display name is UnitName if non-empty, else UnitSNum when it is not numeric,
                // else UnitSNum plus the unit suffix. So UnitSNum 2 with an empty name gives 2单元.
                // SelType 0 takes this branch; any other value lists floors.
                sbSQL.Append(" ELSE CASE WHEN ISNUMERIC(CAST(UnitSNum AS VARCHAR(50)))=0 THEN UnitSNum ELSE ISNULL(CAST(UnitSNum AS VARCHAR(50)),'')+'单元' END ");
                sbSQL.Append(" END AS NewUnitName ");
                sbSQL.Append(" FROM( ");
                // Rooms are grouped by unit number and name, so RoomCount is the number of rooms
                // per unit in the chosen regions and buildings. An empty condition adds no filter.
                sbSQL.Append(" SELECT UnitSNum,UnitName,COUNT(1) AS RoomCount FROM view_HSPR_Room_Filter ");
                sbSQL.AppendFormat(" WHERE CommID='{0}' ", Bp.LoginCommID);
                if (!string.IsNullOrEmpty(conditions_1))
                {
                    sbSQL.AppendFormat(" AND RegionSNum IN ({0}) ", conditions_1);
                }
                if (!string.IsNullOrEmpty(conditions_2))
                {
                    sbSQL.AppendFormat(" AND BuildSNum IN({0}) ", conditions_2);
                }
                sbSQL.Append(" GROUP BY UnitSNum,UnitName ");
                sbSQL.Append(" ) AS t");
            }
            else
            {
                sbSQL.Clear();
                sbSQL.Append("SELECT *,");
                sbSQL.Append(" CASE WHEN LEN(ISNULL(FloorName,'')) > 0 THEN FloorName ");
                sbSQL.Append(" ELSE CASE WHEN ISNUMERIC(CAST(FloorSNum AS VARCHAR(50)))=0 THEN FloorSNum ELSE ISNULL(CAST(FloorSNum AS VARCHAR(50)),'')+'层' END ");
                sbSQL.Append(" END AS NewFloorName ");
                sbSQL.Append(" FROM( ");
                sbSQL.Append(" SELECT FloorSNum,FloorName,COUNT(1) AS RoomCount FROM view_HSPR_Room_Filter ");
                sbSQL.AppendFormat(" WHERE CommID='{0}' ", Bp.LoginCommID);
                if (!string.IsNullOrEmpty(conditions_1))
                {
                    sbSQL.AppendFormat(" AND RegionSNum IN ({0}) ", conditions_1);
                }
                if (!string.IsNullOrEmpty(conditions_2))
                {
                    sbSQL.AppendFormat(" AND BuildSNum IN({0}) ", conditions_2);
                }
                // The unit filter applies only to the floor list, narrowing the floors to the
                // chosen units.
                if (!string.IsNullOrEmpty(conditions_3))
                {
                    sbSQL.AppendFormat(" AND UnitSNum IN({0}) ", conditions_3);
                }
                sbSQL.Append(" GROUP BY FloorSNum,FloorName ");
                sbSQL.Append(" ) AS t");
            }
            DataTable dt = new DataTable();
            using (System.Data.IDbConnection cnn = new System.Data.SqlClient.SqlConnection(Bp.LoginSQLConnStr))
            {
                // The query runs through Dapper's ExecuteReader and ToDataSet, and the connection
                // is disposed when the using block ends.
                dt = cnn.ExecuteReader(sbSQL.ToString()).ToDataSet().Tables[0];
            }
            #endregion

            return JSONHelper.DataTableToEasyUiJson(dt);
        }

        /// <summary>
        /// 添加客户日志
        /// </summary>
        /// <param name="LogType"></param>
        /// <param name="LogMemo"></param>
        /// <param name="CustID"></param>
        private void SaveCustomerLog(string LogType, string LogMemo, string CustID)
        {
            try
            {
                // Null arguments become empty strings, and single quotes are doubled in the three
                // caller values. IID and LogTime come from newid() and getdate() on the server.
                string sql = string.Format(@" insert into TB_HSPR_Customer_Log 
                                                                (IID,LogType,CommID,LogTime,LogUserCode,LogMemo,CustID)
                                                                values
                                                                (newid(),'{0}','{1}',getdate(),'{2}','{3}','{4}')",
                                                                (LogType ?? "").Replace("'", "''"), Bp.LoginCommID, Bp.LoginUserCode,
                                                                (LogMemo ?? "").Replace("'", "''"), (CustID ?? "").Replace("'", "''"));
                // This insert uses PubConstant.PrivateConnectionString rather than
                // LoginSQLConnStr. Any exception is swallowed by the empty catch, so Operate
                // returns "true" even when no row was written.
                int v = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);

            }
            catch (Exception ex)
            {

            }
        }
    }
}
