/*
 * Serves the room rental, renovation and lease screens through private handlers on the partial
 * RoomRental class. Most handlers read request fields from the first row of a DataTable. A missing
 * column counts as an empty field. Each non-empty field appends an "and ..." condition to a WHERE
 * fragment, and BaseGetData.GetList uses that fragment to read one page of a database view, which
 * JSONHelper turns into grid JSON. Write handlers call TWBusinRule, DbHelperSQLP or Dapper instead
 * and answer with "true|message" or "false|message" text or a _resultMsgTemplate string. All
 * handlers share the login context in Bp for the community ID, connection string and user code.
 */
using HM.DBUtility;
using Dapper;
using System;
using System.Linq;
using DBComTables.HSPR;
using Libraries;
using System.Data;
using BusinessRule;
using TypeRule;

namespace Libraries
{
    public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// 查询租赁资信过来的搜索列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetZXBLSearchList(DataTable Data)
        {
            // Searches pass records for the rental credit list. Every filter field is optional: a
            // missing column leaves its variable empty, and an empty value adds no condition, so
            // with no fields the list covers the whole login community. The page and rows fields
            // are read without a column check, so a request lacking either throws.
            DataRow row = Data.Rows[0];
            string CustName = "";
            string PassSign = "";
            string RoomSign = "";
            string PassMan = "";
            //客户姓名
            if (Data.Columns.Contains("CustName3"))
            {
                // Several request columns carry a suffix that the SQL columns lack: CustName3
                // feeds CustName and RoomSign3 feeds RoomSign, while PassSign and PassMan keep
                // their names.
                CustName = row["CustName3"].ToString();
            }
            //通行证号
            if (Data.Columns.Contains("PassSign"))
            {
                PassSign = row["PassSign"].ToString();
            }
            //房产编码
            if (Data.Columns.Contains("RoomSign3"))
            {
                RoomSign = row["RoomSign3"].ToString();
            }
            //服务人员
            if (Data.Columns.Contains("PassMan"))
            {
                PassMan = row["PassMan"].ToString();
            }
            string strWhere = "";
            // The community ID is concatenated unquoted, exactly as it sits in the login context,
            // so every result stays within the logged-in community.
            strWhere = " And CommID = " + Bp.LoginCommID + " ";
             if (CustName.ToString() != "")
             {
                 // These four text filters are exact matches. Single quotes are doubled so the
                 // value stays inside the SQL string literal; for example ab'c is written as
                 // 'ab''c'.
                 strWhere = strWhere + " and CustName = '" + CustName.Replace("'", "''") + "' ";
             }

             if (PassSign.ToString() != "")
             {
                 strWhere = strWhere + " and PassSign = '" + PassSign.Replace("'", "''") + "'";
             }
             if (RoomSign.ToString() != "")
             {
                 strWhere = strWhere + " and RoomSign = '" + RoomSign.Replace("'", "''") + "'";
             }
             if (PassMan.ToString() != "")
             {
                 strWhere = strWhere + " and PassMan = '" + PassMan.Replace("'", "''") + "'";
             }
             string AcceptDateStart = "";
             if (Data.Columns.Contains("AcceptDateStart3"))
             {  
                 AcceptDateStart = row["AcceptDateStart3"].ToString();
             }
             string AcceptDateEnd = "";
             if (Data.Columns.Contains("AcceptDateEnd3"))
             {
                 AcceptDateEnd = row["AcceptDateEnd3"].ToString();
             }
             if (AcceptDateStart != "")
             {
                 // Date-only bounds are widened to whole days: the start day gets " 0:00:00" and
                 // the end day " 23:59:59". Choosing the same day for both bounds therefore
                 // returns every pass dated on that day.
                 AcceptDateStart = AcceptDateStart+ " 0:00:00";
                 strWhere = strWhere + " and PassDate >= '" + AcceptDateStart.Replace("'", "''") + "' ";
             }
             if (AcceptDateEnd != "")
             {
                 AcceptDateEnd = AcceptDateEnd + " 23:59:59";
                 strWhere = strWhere + " and PassDate <= '" + AcceptDateEnd.Replace("'", "''") + "' ";
             }
            //常模糊查询共用变量
            int total, totalPage;
            //2.调动查询列表方法
            string view_right_filter = "view_HSPR_Pass_Filter";
            // Reads one page of view_HSPR_Pass_Filter, sorted and keyed by RenoID. The page number
            // and page size come from the request, and the row and page counts returned through
            // the out variables are not used further.
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere,
                 Convert.ToInt32(row["Page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "RenoID",
                0,
                view_right_filter,
                "RenoID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// Lists rooms from view_HSPR_Room_NoRenoFilter for the login community. Rows with Isdelete
        /// set are excluded, as are rows whose IsSplitUnite is 1 or 3. Building, region and state
        /// are exact matches taken from unsuffixed columns, while the room code comes from
        /// RoomSign2.
        /// </summary>
        private string GetWzxSearchList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            string BuildSNum = "";
            string RegionSNum = "";
            string RoomSign = "";
            string RoomState = "";
            //楼宇
            if (Data.Columns.Contains("BuildSNum"))
            {
                BuildSNum = row["BuildSNum"].ToString();
            }
            //区域
            if (Data.Columns.Contains("RegionSNum"))
            {
                RegionSNum = row["RegionSNum"].ToString();
            }
            //房产编码
            if (Data.Columns.Contains("RoomSign2"))
            {
                RoomSign = row["RoomSign2"].ToString();
            }
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = row["RoomState"].ToString();
            }
            string strWhere = "";
            strWhere = " and CommID = " + Bp.LoginCommID + " and Isdelete = 0  and IsSplitUnite <> 1 and IsSplitUnite <> 3";

            if (RegionSNum != "")
            {
                strWhere = strWhere + " and RegionSNum = '" + RegionSNum.Replace("'", "''") + "'";
            }
            if (BuildSNum != "")
            {
                strWhere = strWhere + " and BuildSNum = '" + BuildSNum.Replace("'", "''") + "'";
            }
            if (RoomSign != "")
            {
                // The room code goes through AppGlobal.ToWildcard, has its quotes doubled and is
                // wrapped in % on both sides, so "A1" matches every room code that contains A1.
                strWhere = strWhere + " and RoomSign like '%" + AppGlobal.ToWildcard(RoomSign).Replace("'", "''") + "%' ";
            }
            if (RoomState != "")
            {
                strWhere = strWhere + " and RoomState = '" + RoomState.Replace("'", "''") + "'";
            }
            //常模糊查询共用变量
            int total, totalPage;
            //2.调动查询列表方法
            string view_right_filter = "view_HSPR_Room_NoRenoFilter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "RoomID",
                0,
                view_right_filter,
                "RoomID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 拆卸-删除列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DismantlingDelete(DataTable Data)
        {
            // Deletes one dismantling record. The ID defaults to "0" when the column is absent and
            // is converted with AppGlobal.StrToLong before TWBusinRule deletes it. Any exception
            // inside the try, including one from the delete, becomes the fixed failure text, so
            // callers never see exception details.
            try
            {
                //获取数据
                DataRow row = Data.Rows[0];
                string DismantlingID = "0";
                if (Data.Columns.Contains("DismantlingID"))
                {
                    DismantlingID = row["DismantlingID"].ToString();
                }
                TWBusinRule rentRoomWebManDB = new TWBusinRule(Bp.LoginSQLConnStr);
                rentRoomWebManDB.HSPR_Dismantling_Delete(AppGlobal.StrToLong(DismantlingID));
                return "true|删除成功";
            }
            catch
            {
                return "false|删除失败";
            }
        }
        /// <summary>
        /// 装修-搜索-备证情况
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetSpqkList(DataTable Data)
        {
            // Lists audit rows of one renovation contract from view_Tb_HSPR_RenoCustAudit_Filter,
            // sorted and keyed by IID. RenoID is converted with AppGlobal.StrToLong and written
            // unquoted. No community condition is added, so the contract ID alone scopes the
            // result.
            DataRow row = Data.Rows[0];
            int total, totalPage;

            string RenoID = "";
            //合同编号
            if (Data.Columns.Contains("RenoID"))
            {
                RenoID = row["RenoID"].ToString();
            }
            string strWhere = " and RenoID = " + AppGlobal.StrToLong(RenoID);

            string view_right_filter = "view_Tb_HSPR_RenoCustAudit_Filter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "IID",
                0,
                view_right_filter,
                "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 装修-搜索-收费情况
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GelSfqkList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            int total, totalPage;

            string RenoID = "";
            //合同编号
            if (Data.Columns.Contains("RenoID"))
            {
                RenoID = row["RenoID"].ToString();
            }
            // Fee rows are limited to those whose IsCharge and IsPrec are both 0. Because isnull
            // treats NULL as 0, a fee with IsCharge NULL is still listed, while IsCharge 1 removes
            // it.
            string strWhere = " and RenoID = " + AppGlobal.StrToLong(RenoID) + " and isnull(IsCharge,0) = 0 and isnull(IsPrec,0) = 0";

            string view_right_filter = "View_HSPR_RenoFees_Filter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "RenoFeesID",
                0,
                view_right_filter,
             "RenoFeesID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 装修-搜索-保证情况
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GelBzqkList(DataTable Data)
        {
            // Lists pass records for one renovation contract from view_HSPR_Pass_Filter, the same
            // view GetZXBLSearchList reads. Here the rows are sorted and keyed by PassID and
            // filtered only by the numeric RenoID.
            DataRow row = Data.Rows[0];
            int total, totalPage;

            string RenoID = "";
            //合同编号
            if (Data.Columns.Contains("RenoID"))
            {
                RenoID = row["RenoID"].ToString();
            }
            string strWhere = " and RenoID = " + AppGlobal.StrToLong(RenoID);

            string view_right_filter = "view_HSPR_Pass_Filter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "PassID",
                0,
                view_right_filter,
             "PassID");
            return JSONHelper.ToEasyUiGrid(ds);

        }
        /// <summary>
        /// 装修-搜索-保证情况-异步删除档案
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelBzqkList(DataTable Data)
        {
            // Deletes one pass row with a parameterised Dapper command. The request must carry
            // both a PassID and a CommID column, but only PassID's value is used; the community
            // comes from the login, so passes in other communities are untouched. Without both
            // columns nothing runs and "false" is returned. With them, "true" is returned whatever
            // row count the delete reports.
            DataRow row = Data.Rows[0];
            string IsSuccess = "false";
            if (Data.Columns.Contains("PassID") && Data.Columns.Contains("CommID"))
            {
                IDbConnection con = new System.Data.SqlClient.SqlConnection(Bp.LoginSQLConnStr);
                string SQL= " delete tb_HSPR_Pass where PassID = @PassID and CommID=@CommID";
                con.Execute(SQL, new { PassID = row["PassID"].ToString(), CommID = Bp.LoginCommID });
                IsSuccess = "true";
            }
            return IsSuccess;
        }
        /// <summary>
        /// 装修-搜索-违章情况
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetWzqkList(DataTable Data)
        {
            // Lists violation records of one renovation contract from
            // view_HSPR_RenoCustRule_filter, sorted and keyed by IID, using the same unquoted
            // numeric RenoID filter as the other renovation detail lists.
            DataRow row = Data.Rows[0];
            int total, totalPage;

            string RenoID = "";
            //合同编号
            if (Data.Columns.Contains("RenoID"))
            {
                RenoID = row["RenoID"].ToString();
            }
            string strWhere = " and RenoID = " + AppGlobal.StrToLong(RenoID);

            string view_right_filter = "view_HSPR_RenoCustRule_filter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "IID",
                0,
                view_right_filter,
                "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 装修-搜索-验收情况
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetYsqkList(DataTable Data)
        {
            // Lists acceptance records of one renovation contract from
            // View_HSPR_RenoCustAccept_Filter, sorted and keyed by IID. DelYsqkList removes rows
            // of this list by the same IID.
            DataRow row = Data.Rows[0];
            int total, totalPage;

            string RenoID = "";
            //合同编号
            if (Data.Columns.Contains("RenoID"))
            {
                RenoID = row["RenoID"].ToString();
            }
            string strWhere = " and RenoID = " + AppGlobal.StrToLong(RenoID);

            string view_right_filter = "View_HSPR_RenoCustAccept_Filter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "IID",
                0,
                view_right_filter,
                "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 装修合同-附件管理-编辑
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string EditRenoCustFile(DataRow row)
        {
            // Inserts one attachment row for a renovation contract. The model is filled from the
            // request row and given a fresh GUID as its ID. Files of type 装修合同照片 are refused when
            // ten already exist for the contract, and m_Mg carries that refusal into the result
            // message.
            string m_Mg = "";
            Tb_HSPR_RenoCust_File model = new Tb_HSPR_RenoCust_File();
            AppGlobal.FillModel(row, model);
            model.ID = Guid.NewGuid().ToString();
            // The photo-count query is built before the type check but runs only for contract
            // photos. RenoID is compared as quoted text with single quotes doubled.
            string strCount = string.Format(@"SELECT count(1) FROM Tb_HSPR_RenoCust_File WHERE RenoID = '{0}' AND FileType='装修合同照片'", ("" + model.RenoID).Replace("'", "''"));
            if (model.FileType == "装修合同照片")
            {
                object cout = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).GetSingle(strCount);
                int couts = int.Parse(cout.ToString());
                // The limit test checks for exactly 10 stored photos. With 9 stored photos the new
                // one is accepted; with 10 the insert is skipped and res stays 0.
                if (couts == 10)
                {
                    m_Mg = "最多上传10个类型为[装修合同照片]的文件!";
                }
            }
            int res = 0;
            if (string.IsNullOrWhiteSpace(m_Mg))
            {
                // FileCode is the contract's file count across all file types plus one. For
                // example, with 3 files already stored the new row gets FileCode "4"; GetListZxfj
                // sorts on this value.
                string Count = string.Format(@"SELECT COUNT(1) FROM Tb_HSPR_RenoCust_File WHERE RenoID = '{0}'", ("" + model.RenoID).Replace("'", "''"));
                object obj = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).GetSingle(Count);
                int count = int.Parse(obj.ToString());
                model.FileCode = (count + 1).ToString();
                string prcName = "Proc_Tb_HSPR_RenoCust_File_Insert";
                // The insert procedure takes parameters built from the model by Help.GetParameter,
                // and its output lands in res. Only a res above 0 yields the "true" status.
                new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).RunProcedure(prcName, Help.GetParameter<Tb_HSPR_RenoCust_File>(model), out res);
            }
            // The message slot shows 保存成功! whenever no refusal was set, even if res came back 0,
            // while the status slot follows res. The third template slot is left empty.
            return string.Format(_resultMsgTemplate, res > 0 ? "true" : "false", m_Mg == "" ? "保存成功!" : m_Mg,
                    "");
        }
        /// <summary>
        /// 装修合同-附件管理-删除单个
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string DelRenoCustFile(DataRow row)
        {
            // Removes one attachment by its ID, quoted as text with single quotes doubled.
            // ExecuteSql returns the affected row count, so an unknown ID gives res 0 and the
            // failure message. m_Mg stays empty, so the message always follows res.
            string sql = "DELETE  [Tb_HSPR_RenoCust_File] WHERE  ID='" + row["ID"].ToString().Replace("'", "''") + "'";
            int res = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).ExecuteSql(sql);
            string m_Mg = "";
            return string.Format(_resultMsgTemplate, res > 0 ? "true" : "false", m_Mg == "" ? (res > 0 ? "删除成功!" : "删除失败!") : m_Mg, "");
        }
        /// <summary>
        /// 装修附件管理搜索列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetListZxfj(DataTable Data)
        {
            // Lists the attachments of one renovation contract straight from the
            // Tb_HSPR_RenoCust_File table, sorted on FileCode. RenoID is read without a column
            // check and compared as quoted text.
            DataRow row = Data.Rows[0];
            //房间编码
            string strWhere = string.Format(" AND RenoID = '{0}'  ", row["RenoID"].ToString().Replace("'", "''"));
            // The fragment always contains the RenoID clause, so this test passes on every call
            // and the filter is stored in Bp.LoginExcelSQL each time.
            if (!string.IsNullOrWhiteSpace(strWhere))
            {
                Bp.LoginExcelSQL = strWhere.ToString();
            }
            int totalCount = 0;
            int totalPages = 0;
            // This list call differs from the others in the class. It takes its connection string
            // from a new BasePage instead of Bp, passes 1 instead of 0 before the table name, and
            // adds "*" as a final argument.
            DataSet ds = BaseGetData.GetList(new BasePage().LoginSQLConnStr, out totalCount, out totalPages,
                         strWhere.ToString(),
                         Convert.ToInt32(row["page"]),
                        Convert.ToInt32(row["rows"].ToString()),
                        "FileCode",
                        1, "Tb_HSPR_RenoCust_File", "ID", "*");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 装修-搜索-验收情况-异步删除档案
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelYsqkList(DataTable Data)
        {
            // Deletes one acceptance record. IID is read with Convert.ToInt32, so a non-numeric
            // value throws and lands in the catch; without the column the ID passed is 0. Every
            // failure becomes "false|删除失败".
            try
            {
                //获取数据
                DataRow row = Data.Rows[0];
                int id = 0;
                if (Data.Columns.Contains("IID"))
                {
                    id = Convert.ToInt32(row["IID"]);
                }
                TWBusinRule rentRoomWebManDB = new TWBusinRule(Bp.LoginSQLConnStr);
                rentRoomWebManDB.HSPR_RenoCustAccept_Base_Delete(id);
                return "true|删除成功";
            }
            catch
            {
                return "false|删除失败";
            }
        }
        /// <summary>
        /// 装修-搜索-备证情况-异步删除档案
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelshqkList(DataTable Data)
        {
            // Follows the same flow as DelYsqkList, but the IID goes to the audit record delete,
            // which covers the rows listed by GetSpqkList.
            try
            {
                //获取数据
                DataRow row = Data.Rows[0];
                int id = 0;
                if (Data.Columns.Contains("IID"))
                {
                    id = Convert.ToInt32(row["IID"]);
                }
                TWBusinRule rentRoomWebManDB = new TWBusinRule(Bp.LoginSQLConnStr);
                rentRoomWebManDB.HSPR_RenoCustAudit_Base_Delete(id);
                return "true|删除成功";
            }
            catch
            {
                return "false|删除失败";
            }
        }
        /// <summary>
        /// 添加-异步-删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string RenoCustDelete(DataTable Data)
        {
            // Deletes renovation data keyed by the room. It then calls
            // HSPR_CommunityBosom_DeleteMostly with the login community, the same room ID and the
            // constant 4. Both deletes run in one try block, so if the second throws, the first
            // has already been sent and the method still reports failure.
            try
            {
                //获取数据
                DataRow row = Data.Rows[0];
                string RoomID = "";
                if (Data.Columns.Contains("RoomID"))
                {
                    RoomID = row["RoomID"].ToString();
                }
                TWBusinRule rentRoomWebManDB = new TWBusinRule(Bp.LoginSQLConnStr);
                rentRoomWebManDB.HSPR_RenoCust_Base_Delete(AppGlobal.StrToLong(RoomID));

                // 删除停放情况
                rentRoomWebManDB.HSPR_CommunityBosom_DeleteMostly(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(RoomID),
                        4);
                return "true|删除成功";
            }
            catch
            {
                return "false|删除失败";
            }
        }
        /// <summary>
        /// 车位出租-设置-搜索
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string RoomRentalSettingList(DataTable Data)
        {
            // Builds the room search for the rental settings screen. Every field is optional. Text
            // fields are exact matches except the room code, which is a contains match, and the
            // eight area fields form inclusive ranges on four area columns.
            DataRow row = Data.Rows[0];
            //楼宇类型
            string BuildType = "";
            if (Data.Columns.Contains("BuildType"))
            {
                BuildType = row["BuildType"].ToString();
            }
            //区域
            string RegionSNum = "";
            if (Data.Columns.Contains("RegionSNum"))
            {
                RegionSNum = row["RegionSNum"].ToString();
            }
            //产权类型
            string PropertyRights = "";
            if (Data.Columns.Contains("PropertyRights"))
            {
                PropertyRights = row["PropertyRights"].ToString();
            }
            //使用性质
            string PropertyUses = "";
            if (Data.Columns.Contains("PropertyUses"))
            {
                PropertyUses = row["PropertyUses"].ToString();
            }
            //使用状况
            string UsesState = "";
            if (Data.Columns.Contains("UsesState"))
            {
                UsesState = row["UsesState"].ToString();
            }
            //房间状态
            string RoomState = "";
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = row["RoomState"].ToString();
            }
            //楼宇
            string BuildSNum = "";
            if (Data.Columns.Contains("BuildSNum"))
            {
                BuildSNum = row["BuildSNum"].ToString();
            }
            //房间编码
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = row["RoomSign"].ToString();
            }
            //房间属性面积(开始)  
            string PropertyStartArea = "";
            if (Data.Columns.Contains("PropertyStartArea"))
            {
                PropertyStartArea = row["PropertyStartArea"].ToString();
            }
            //房间属性面积(结束)
            string PropertyEndArea = "";
            if (Data.Columns.Contains("PropertyEndArea"))
            {
                PropertyEndArea = row["PropertyEndArea"].ToString();
            }
             //建筑面积(开始)  
            string BuildStartArea = "";
            if (Data.Columns.Contains("BuildStartArea"))
            {
                BuildStartArea = row["BuildStartArea"].ToString();
            }
            //建筑面积(结束)
            string BuildEndArea = "";
            if (Data.Columns.Contains("BuildEndArea"))
            {
                BuildEndArea = row["BuildEndArea"].ToString();
            }
            //套内建筑面积(开始)  
            string InteriorStartArea = "";
            if (Data.Columns.Contains("InteriorStartArea"))
            {
                InteriorStartArea = row["InteriorStartArea"].ToString();
            }
            //套内建筑面积(结束)
            string InteriorEndArea = "";
            if (Data.Columns.Contains("InteriorEndArea"))
            {
                InteriorEndArea = row["InteriorEndArea"].ToString();
            }
            //		公用部位面积(开始)  
            string CommonStartArea = "";
            if (Data.Columns.Contains("CommonStartArea"))
            {
                CommonStartArea = row["CommonStartArea"].ToString();
            }
            //公用部位面积(结束)
            string CommonEndArea = "";
            if (Data.Columns.Contains("CommonEndArea"))
            {
                CommonEndArea = row["CommonEndArea"].ToString();
            }
             //房间租赁状态
            string RoomCurrentStatusName = "";
            if (Data.Columns.Contains("RoomCurrentStatusName"))
            {
                RoomCurrentStatusName = row["RoomCurrentStatusName"].ToString();
            }

            //租赁状态
            string SIsRental = "";
            if (Data.Columns.Contains("SIsRental"))
            {
                SIsRental = row["SIsRental"].ToString();
            }

            //户型
            string hsPlanFormat = "";
            if (Data.Columns.Contains("hsPlanFormat"))
            {
                hsPlanFormat = row["hsPlanFormat"].ToString();
            }
            
            string strWhere = "";
            int Commid = AppGlobal.StrToInt(Bp.LoginCommID);
            // Only live rooms of the login community are listed: IsDelete must be 0, and rooms
            // whose IsSplitUnite is 1 or 3 are left out. CommID passes through StrToInt first, so
            // it is written as a number.
            strWhere = " and CommID = " + Commid.ToString() + " and IsDelete = 0  and IsSplitUnite <> 1 and IsSplitUnite <> 3";
            if (BuildType != "")
            {
                strWhere = strWhere + " and BuildType = '" + BuildType.Replace("'", "''") + "'";
            }
            if (RegionSNum != "")
            {
                strWhere = strWhere + " and RegionSNum = '" + RegionSNum.Replace("'", "''") + "'";
            }
            if (PropertyRights != "")
            {
                strWhere = strWhere + " and PropertyRights = '" + PropertyRights.Replace("'", "''") + "'";
            }
            if (PropertyUses != "")
            {
                strWhere = strWhere + " and PropertyUses = '" + PropertyUses.Replace("'", "''") + "'";
            }
            if (UsesState != "")
            {
                strWhere = strWhere + " and UsesState = '" + UsesState.Replace("'", "''") + "'";
            }
            if (RoomState != "")
            {
                strWhere = strWhere + " and RoomState = '" + RoomState.Replace("'", "''") + "'";
            }
            if (BuildSNum != "")
            {
                strWhere = strWhere + " and BuildSNum = '" + BuildSNum.Replace("'", "''") + "'";
            }
            if (RoomSign != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + AppGlobal.ToWildcard(RoomSign).Replace("'", "''") + "%' ";
            }
            if (PropertyStartArea != "")
            {
                // Area bounds are converted by AppGlobal.StrToDec and written as unquoted numbers.
                // For example, PropertyStartArea "50" and PropertyEndArea "80" add PropertyArea >=
                // 50 and PropertyArea <= 80, so both ends are inclusive and either end may be
                // given alone.
                strWhere = strWhere + " and PropertyArea >= " + AppGlobal.StrToDec(PropertyStartArea).ToString() + " ";
            }
            if (PropertyEndArea != "")
            {
                strWhere = strWhere + " and  PropertyArea <= " + AppGlobal.StrToDec(PropertyEndArea).ToString() + " ";
            }
            if (BuildStartArea != "")
            {
                strWhere = strWhere + " and BuildArea >= " + AppGlobal.StrToDec(BuildStartArea).ToString() + " ";
            }
            if (BuildEndArea != "")
            {
                strWhere = strWhere + " and BuildArea <= " + AppGlobal.StrToDec(BuildEndArea).ToString() + " ";
            }
            if (InteriorStartArea != "")
            {
                strWhere = strWhere + " and InteriorArea >= " + AppGlobal.StrToDec(InteriorStartArea).ToString() + " ";
            }
            if (InteriorEndArea != "")
            {
                strWhere = strWhere + " and InteriorArea <= " + AppGlobal.StrToDec(InteriorEndArea).ToString() + " ";
            }
            if (CommonStartArea != "")
            {
                strWhere = strWhere + " and CommonArea >= " + AppGlobal.StrToDec(CommonStartArea).ToString() + " ";
            }
            if (CommonEndArea != "")
            {
                strWhere = strWhere + " and CommonArea <= " + AppGlobal.StrToDec(CommonEndArea).ToString() + " ";
            }
            if (RoomCurrentStatusName != "")
            {
                strWhere = strWhere + " and RoomCurrentStatusName = '" + RoomCurrentStatusName.Replace("'", "''") + "' ";
            }
            if (SIsRental != "")
            {
                // The request field SIsRental maps to the IsRental column and hsPlanFormat maps to
                // PlanFormat; both are compared as quoted text.
                strWhere = strWhere + " and IsRental= '" + SIsRental.Replace("'", "''") + "' ";
            }
            if (hsPlanFormat != "")
            {
                strWhere = strWhere + " and PlanFormat= '" + hsPlanFormat.Replace("'", "''") + "' ";
            }
            //常模糊查询共用变量
            //2.调动查询列表方法 
            int total, totalPage;
            string view_right_filter = "view_HSPR_RoomRentalSetting_Filter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "RoomID",
                0,
                view_right_filter,
                "RoomID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 车位出租-设置-设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string RoomRentalSettingIns(DataTable Data)
        {
            // Applies one set of rental settings to many rooms. AllData holds a JSON array whose
            // rows each carry a RoomID, and the flag, price, plan format and memo from the request
            // are shared by every room. AllData is read without a column check and outside the try
            // block, so a request lacking it throws instead of returning failure text.
            DataRow row = Data.Rows[0];
            DataTable datatable = JSONHelper.JsonToDataTable(row["AllData"].ToString());
            //出租标志
            string IsRental = "";
            if (Data.Columns.Contains("IsRental"))
            {
                IsRental = row["IsRental"].ToString();
            }
            //收费标准
            string StandardPrice = "";
            if (Data.Columns.Contains("StandardPrice"))
            {
                StandardPrice = row["StandardPrice"].ToString();
            }
            //户型
            string hPlanFormat = "";
            if (Data.Columns.Contains("hPlanFormat"))
            {
                hPlanFormat = row["hPlanFormat"].ToString();
            }
            //备注
            string Memo = "";
            if (Data.Columns.Contains("Memo"))
            {
                Memo = row["Memo"].ToString();
            }
            if (datatable.Rows.Count > 0)
            {
                try
                {
                    //2.批量更新
                    foreach (DataRow dr in datatable.Rows)
                    {
                        // Each room gets a new setting record with RoomRentalID 0, stamped with
                        // the login user and the current local time in yyyy-MM-dd HH:mm:ss form.
                        // The model is passed by ref, so the insert can write back into it.
                        TbHSPRRoomRentalSetting model = new TbHSPRRoomRentalSetting();
                        model.RoomRentalID = 0;
                        model.RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        model.IsRental = AppGlobal.StrToInt(IsRental);
                        // The price is stored as the string form of the decimal returned by
                        // StrToDec, not as the raw request text.
                        model.StandardPrice = AppGlobal.StrToDec(StandardPrice.ToString()).ToString();
                        model.PlanFormat = hPlanFormat;
                        model.Memo = Memo.ToString();
                        model.RentalUserCode = Bp.LoginUserCode;
                        model.RentalDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        TWBusinRule rentRoomWebManDB1 = new TWBusinRule(Bp.LoginSQLConnStr);
                        // Each room is written by its own insert call. If one call throws, the
                        // rooms earlier in the loop have already been sent to
                        // HSPR_RoomRentalSetting_Insert, and the method returns "false|设置失败".
                        rentRoomWebManDB1.HSPR_RoomRentalSetting_Insert(ref model);
                    }
                    return "true|设置成功";
                }
                catch
                {
                    return "false|设置失败";
                }
            }
            else
            {
                // An AllData array with no rows writes nothing and reports that there were no
                // rooms to set.
                return "false|没有可设置的房号";
            }
        }
        /// <summary>
        /// 合同台账新版-搜索
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseContractNewFilterList(DataTable Data)
        {
            // Searches lease contracts for the new contract ledger. Filters are scoped to the
            // login community. The text fields are contains matches after trimming, the flag
            // fields are written as numbers, and the query runs on a connection string resolved
            // for the residence rather than Bp.LoginSQLConnStr.
            DataRow row = Data.Rows[0];
            string IsEnd = "";
            if (Data.Columns.Contains("IsEnd"))
            {
                IsEnd = row["IsEnd"].ToString();
            }
            string ContSign = "";
            if (Data.Columns.Contains("ContSign"))
            {
                ContSign = row["ContSign"].ToString();
            }
            //客户姓名
            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = row["CustName"].ToString();
            }
            string FixedTel = "";
            if (Data.Columns.Contains("FixedTel"))
            {
                FixedTel = row["FixedTel"].ToString();
            }
            string MobilePhone = "";
            if (Data.Columns.Contains("MobilePhone"))
            {
                MobilePhone = row["MobilePhone"].ToString();
            }
            string PaperCode = "";
            if (Data.Columns.Contains("PaperCode"))
            {
                PaperCode = row["PaperCode"].ToString();
            }
            //租赁资料
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = row["RoomSign"].ToString();
            }
            string IsLeaseContract = "";
            if (Data.Columns.Contains("IsLeaseContract"))
            {
                IsLeaseContract = row["IsLeaseContract"].ToString();
            }
            string IsAuditing = "";
            if (Data.Columns.Contains("IsAuditing"))
            {
                IsAuditing = row["IsAuditing"].ToString();
            }

            string SignStatus = "";
            if (Data.Columns.Contains("SignStatus"))
            {
                SignStatus = row["SignStatus"].ToString();
            }

            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string strWhere = "  and CommID = " + CommID.ToString() + " ";
            //增加条件:合同已退租
            if (IsEnd != "")
            {
                // Any non-empty IsEnd, even "0", switches the list to contracts that are ended or
                // deleted. Otherwise only contracts with IsDelete 0 are shown.
                strWhere += "  and( IsEnd = 1 or isdelete = 1) ";
            }
            else
            {
                strWhere += " and IsDelete = 0 ";
            }
            if (ContSign.ToString().Trim() != "")
            {
                // ContSign, CustName and RoomSign pass through AppGlobal.ToWildcard before their
                // quotes are doubled. FixedTel, MobilePhone and PaperCode are only trimmed and
                // quote-doubled. The room search is matched against the RoomSigns column.
                strWhere = strWhere + " And ContSign like '%" + AppGlobal.ToWildcard(ContSign.ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (CustName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And CustName like '%" + AppGlobal.ToWildcard(CustName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (FixedTel.ToString().Trim() != "")
            {
                strWhere = strWhere + " And FixedTel like '%" + FixedTel.ToString().Trim().Replace("'", "''") + "%'";
            }
            if (MobilePhone.ToString().Trim() != "")
            {
                strWhere = strWhere + " And MobilePhone like '%" + MobilePhone.ToString().Trim().Replace("'", "''") + "%'";
            }

            if (PaperCode.ToString().Trim() != "")
            {
                strWhere = strWhere + " And PaperCode like '%" + PaperCode.ToString().Trim().Replace("'", "''") + "%'";
            }
            if (RoomSign.ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoomSigns like '%" + AppGlobal.ToWildcard(RoomSign.ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (IsLeaseContract != "")
            {
                strWhere = strWhere + " And IsLeaseContract = " + AppGlobal.StrToInt(IsLeaseContract).ToString() + " ";
            }
            if (IsAuditing != "")
            {
                // isnull maps a NULL IsAuditing to 0, so asking for 0 also returns rows whose
                // IsAuditing is NULL. Both flag values pass through StrToInt and are written
                // unquoted.
                strWhere = strWhere + " And isnull(IsAuditing,0) = " + AppGlobal.StrToInt(IsAuditing).ToString() + " ";
            }
            if (SignStatus != "")
            {
                strWhere = strWhere + " And SignStatus = '" + SignStatus.ToString().Replace("'", "''") + "' ";
            }
            string ResidenceID = Bp.LoginCommID;
            string LoginSQLConnStr = Bp.ContionString_Burst_Charge_Main;
            // When the login community is "0", ResidenceID is replaced by a fixed ID. For any
            // ResidenceID other than "0", the connection string comes from
            // Burst.GetCommBurstConnectonStr, keyed by that ID and the login corp ID. The WHERE
            // fragment still uses the CommID parsed from the login.
            if (Bp.LoginCommID == "0")
            {
                ResidenceID = "601413";
            }
            if (ResidenceID != "0")
            {
                LoginSQLConnStr = Libraries.核心.Burst.GetCommBurstConnectonStr(ResidenceID, Bp.LoginCorpID);
            }
            //常模糊查询共用变量
            //2.调动查询列表方法
            int total, totalPage;
            string view_right_filter = "view_HSPR_LeaseContractNew_Filter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "RoomID",
                0,
                view_right_filter,
                "RoomID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 租赁房号列表查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseRoomList(DataTable Data)
        {
            // Lists leasable owner rooms: undeleted rooms of the login community, excluding
            // IsSplitUnite 1 or 3, with LiveType equal to TWLiveType.Owner and IsRental equal to 1
            // or 3.
            DataRow row = Data.Rows[0];
            string BuildSNum = "";
            if (Data.Columns.Contains("BuildSNum"))
            {
                BuildSNum = row["BuildSNum"].ToString();
            }
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = row["RoomSign"].ToString();
            }
            string RoomName = "";
            if (Data.Columns.Contains("RoomName"))
            {
                RoomName = row["RoomName"].ToString();
            }
            string RoomState = "";
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = row["RoomState"].ToString();
            }
            string UnitSNum = "";
            if (Data.Columns.Contains("UnitSNum"))
            {
                UnitSNum = row["UnitSNum"].ToString();
            }
            string FloorSNum = "";
            if (Data.Columns.Contains("FloorSNum"))
            {
                FloorSNum = row["FloorSNum"].ToString();
            }
            //条件
            string strWhere = "  and IsDelete = 0 and CommID = " + Bp.LoginCommID +
                              " and IsSplitUnite <> 1 and IsSplitUnite <> 3 ";
            //房屋属性:业主房屋
            strWhere = strWhere + " and LiveType = " + TWLiveType.Owner.ToString() + " ";
            //出租标志:出租或者出租预留
            strWhere += "  and (IsRental = 1 or  IsRental = 3)";

            // Location filters apply only when no room code was typed. With a room code, building,
            // unit and floor are ignored and the code alone narrows the list. BuildSNum takes
            // precedence, and HBuildSNum is read only when BuildSNum is empty.
            if (RoomSign.ToString().Trim() == "")
            {
                if (BuildSNum != "")
                {
                    strWhere = strWhere + " and BuildSNum = '" + BuildSNum.ToString().Replace("'", "''") + "' ";
                }
                else
                {
                    string HBuildSNum = "";
                    if (Data.Columns.Contains("HBuildSNum"))
                    {
                        HBuildSNum = row["HBuildSNum"].ToString();
                    }
                    if (HBuildSNum != "")
                    {
                        strWhere = strWhere + " and BuildSNum = '" + HBuildSNum.ToString().Replace("'", "''") + "' ";
                    }
                }

                if (UnitSNum != "")
                {
                    strWhere = strWhere + " and UnitSNum = '" + UnitSNum.ToString().Replace("'", "''") + "' ";
                }
                if (FloorSNum != "")
                {
                    strWhere = strWhere + " and FloorSNum = '" + FloorSNum.ToString().Replace("'", "''") + "' ";
                }
            }
            if (RoomName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoomName like '%" + AppGlobal.ToWildcard(RoomName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (RoomSign.ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoomSign like '%" + AppGlobal.ToWildcard(RoomSign.ToString().Trim()).Replace("'", "''") + "%'";
            }
            // The state filter is added only when the value parses to a number above 0. For
            // example, "2" adds RoomState = 2 unquoted, while "0" adds nothing.
            if (RoomState != null)
            {
                int RoomStateID = AppGlobal.StrToInt(RoomState);
                if (RoomStateID > 0)
                {
                    if (RoomState != "")
                    {
                        strWhere = strWhere + " And RoomState = " + RoomStateID.ToString() + " ";
                    }
                }
            }

            //常模糊查询共用变量
            //2.调动查询列表方法
            int total, totalPage;
            string view_right_filter = "view_HSPR_Room_LeaseFilter";
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "RoomID",
                0,
                view_right_filter,
                "RoomID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 租赁单价列表查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseRoomCostStanList(DataTable Data)
        {
            // Lists charge standard settings for a set of rooms. RoomIDs is a comma-separated
            // list, and each piece goes through AppGlobal.StrToLong before the pieces are joined
            // back. For example, "12,7" becomes RoomID in (12,7), so only numbers reach the SQL.
            DataRow row = Data.Rows[0];
            //房间IDs
            string RoomIDs = "";
            if (Data.Columns.Contains("RoomIDs"))
            {
                RoomIDs = row["RoomIDs"].ToString();
            }
            //多个条件拼接
            string strWhere = "  and IsDelete = 0 and CommID = " + Bp.LoginCommID.ToString() + " ";
            strWhere = strWhere + " And RoomID in (" + string.Join(",", RoomIDs.Split(',').Select(id => AppGlobal.StrToLong(id).ToString())) + ") ";
            //常模糊查询共用变量
            //2.调动查询列表方法
            int total, totalPage;
            string view_right_filter = "view_HSPR_CostStanSetting_Filter";
            // Rows are sorted by RoomID, while IID is passed as the key field.
            System.Data.DataSet ds = BaseGetData.GetList(
                 Bp.LoginSQLConnStr,
                out totalPage,
                out total,
                 strWhere.ToString(),
                 Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()),
                "RoomID",
                0,
                view_right_filter,
                "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 客户入住
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseCustomerLive(DataTable Data)
        {
            // Lists the client residents of one lease contract. ContID and IsDelLive default to 0
            // when absent, so without ContID the filter asks for LeaseContID 0. LiveType is fixed
            // to TWLiveType.Client, and the room code is a contains match applied without
            // ToWildcard.
            DataRow row = Data.Rows[0];
            int total, totalPage;
            //合同编号
            long ContID = 0;
            //是否删除入住
            int IsDelLive = 0;
            //房间编码
            string RoomSign = "";
            if (Data.Columns.Contains("ContID"))
            {
                ContID = AppGlobal.StrToLong(row["ContID"].ToString());
            }
            if (Data.Columns.Contains("IsDelLive"))
            {
                IsDelLive = AppGlobal.StrToInt(row["IsDelLive"].ToString());
            }
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = row["RoomSign"].ToString();
            }
            //多条件查询
            string strWhere = " and IsDelLive = " + IsDelLive.ToString() + " and LeaseContID = " + ContID.ToString() +
                              " and LiveType = " + TWLiveType.Client.ToString() + " ";
            if (RoomSign != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + RoomSign.Replace("'", "''") + "%'";
            }
            //调动查询列表方法
            string view_right_filter = "view_HSPR_CustomerLive_Filter";
            // Rows are sorted by the two columns CustID,RoomID and keyed by LiveID. Unlike the
            // other lists, total is used afterwards to build the grid JSON.
            System.Data.DataSet ds = BaseGetData.GetList(
             Bp.LoginSQLConnStr,
            out totalPage,
            out total,
             strWhere.ToString(),
             Convert.ToInt32(row["page"]),
            Convert.ToInt32(row["rows"].ToString()),
            "CustID,RoomID",
            0,
            view_right_filter,
            "LiveID");
            // In each returned row, the three date columns are re-parsed with AppGlobal.StrToDate
            // wherever they hold text; empty cells are left as they are. The table is then
            // serialised together with the total count from GetList.
            DataTable mydb = ds.Tables[0];
            foreach (DataRow dr in mydb.Rows)
            {
                if (dr["StartDate"].AsString() != "")
                {
                    dr["StartDate"] = AppGlobal.StrToDate(dr["StartDate"].ToString());
                }
                if (dr["EndDate"].AsString() != "")
                {
                    dr["EndDate"] = AppGlobal.StrToDate(dr["EndDate"].ToString());
                }
                if (dr["ReletDate"].AsString() != "")
                {
                    dr["ReletDate"] = AppGlobal.StrToDate(dr["ReletDate"].ToString());
                }
            }
            // The final Replace strips " 0:00:00" from the whole JSON text, so a midnight value
            // shows as the date alone. It acts on every field, not only the three date columns.
            return JSONHelper.DataTableToEasyUiJson(total, mydb).Replace(" 0:00:00", "");
        }
        /// <summary>
        /// 租赁书-修改入住日期
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseRoomUpdate(DataTable Data)
        {
            // Updates the dates of resident records. AllData is a JSON array with LiveID,
            // StartDate, EndDate and ReletDate in each row, and the date strings are passed on
            // unchanged. Every row is stamped with user 1 and the current local time. Each row is
            // a separate update call, so a failure partway leaves the earlier calls made and
            // returns "false|更新失败".
            DataRow row = Data.Rows[0];
            //获取数据转换为表
            System.Data.DataTable datatable = JSONHelper.JsonToDataTable(row["AllData"].ToString());
            if (datatable.Rows.Count > 0)
            {
                try
                {
                    //批量更新
                    foreach (DataRow dr in datatable.Rows)
                    {
                        //入住ID
                        long LiveID = AppGlobal.StrToLong(dr["LiveID"].ToString());
                        //起始日
                        string StartDate = dr["StartDate"].ToString();
                        //终止日
                        string EndDate = dr["EndDate"].ToString();
                        //续租日
                        string ReletDate = dr["ReletDate"].ToString();
                        //操作人
                        string UserCode = "1";
                        //操作日期
                        string ModifyDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        TWBusinRule rentRoomWebManDB1 = new TWBusinRule(Bp.LoginSQLConnStr);
                        rentRoomWebManDB1.HSPR_CustomerLive_UpdateDate(LiveID, StartDate, EndDate, ReletDate,
                            AppGlobal.StrToInt(UserCode), ModifyDate);
                    }
                    return "true|更新成功";
                }
                catch
                {
                    return "false|更新失败";
                }
            }
            else
            {
                return "false|没有可更新的数据";
            }
        }
        /// <summary>
        /// 租赁书-更换房号
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseRoomReletDetailInsert(DataTable Data)
        {
            // Adds rooms to a lease contract for one customer. ContID is read into ModifyUserID
            // and copied to LeaseCotID, which is the contract ID sent to
            // HSPR_LeaseContract_ReletDetailInsert. The start, end and relet dates are all sent as
            // empty strings, together with the login user code.
            DataRow row = Data.Rows[0];
            try
            {
                string CustID = "";
                if (Data.Columns.Contains("CustID"))
                {
                    CustID = row["CustID"].ToString();
                }
                //房间IDs
                string RoomIDs = "";
                if (Data.Columns.Contains("RoomIDs"))
                {
                    RoomIDs = row["RoomIDs"].ToString();
                }

                int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                //客户ID
                long CustIDString = AppGlobal.StrToLong(CustID.ToString());
                string StartDate = "";
                string EndDate = "";
                string ReletDate = "";
                string RoomIDString = RoomIDs.ToString();
                long ModifyUserID = 0;
                if (Data.Columns.Contains("ContID"))
                {
                    ModifyUserID = AppGlobal.StrToLong(row["ContID"].ToString());
                }
                //合同ID
                long LeaseCotID = ModifyUserID;
                long RoomID = 0;
                string[] RoomIDArray = RoomIDString.Split(',');
                foreach (string roomId in RoomIDArray)
                {
                    // Each piece of RoomIDs is converted with StrToLong, and pieces whose value is
                    // 0 are skipped. For example, "5,0,8" inserts rows for rooms 5 and 8 only.
                    RoomID = AppGlobal.StrToLong(roomId);
                    if (RoomID != 0)
                    {
                        TWBusinRule rentRoomWebManDB = new TWBusinRule(Bp.LoginSQLConnStr);
                        rentRoomWebManDB.HSPR_LeaseContract_ReletDetailInsert(CommID, LeaseCotID, RoomID, CustIDString,
                            StartDate, EndDate, ReletDate, Bp.LoginUserCode);
                    }
                }
                //合同编号-房号
                Customer_UpdateRoomSigns(CommID, CustIDString, Bp.LoginSQLConnStr);
                // After all rooms are inserted, the customer's room signs are refreshed first and
                // then the contract's. Both refreshes run inside the try, so a failure there still
                // returns "false|保存失败" after the inserts have been made.
                LeaseContract_UpdateRoomSigns(CommID, LeaseCotID, Bp.LoginSQLConnStr);
                return "true|保存成功";
            }
            catch
            {
                return "false|保存失败";
            }
        }
        /// <summary>
        /// Forwards to the four-argument Customer_UpdateRoomSigns with 0 as the third argument,
        /// keeping the community, customer and connection string unchanged.
        /// </summary>
        void Customer_UpdateRoomSigns(int CommID, long CustID, string SQLConnStr)
        {
            Customer_UpdateRoomSigns(CommID, CustID, 0, SQLConnStr);
        }
    }
}
