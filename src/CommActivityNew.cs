/*
 * Serves list, add, update and soft-delete requests for community activities and for the person
 * records attached to them, all scoped to the community ID taken at construction. Operate reads
 * paging values from the first input row into Page and Rows, then dispatches on the operation
 * name; the two list methods read those properties, so they rely on Operate having set them first.
 * List queries use the read connection string, while each write opens its own connection on the
 * main one. Write methods turn the row into a model through JSON, force its CommId, and return a
 * serialized ResultJson, with exceptions caught in their try blocks mapped to the error form.
 */
using Common;
using Dapper;
using DapperExtensions;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 社区活动
    /// </summary>
    public class CommActivityNew : PubInfo
    {
        /// <summary>
        /// Receives the total page count written by the paged query; it is filled but not passed on
        /// in the response built here.
        /// </summary>
        private int pageCount; // 查询的页数，返回值
        /// <summary>
        /// Receives the page-size output of the same paged query; like pageCount it is only written
        /// here.
        /// </summary>
        private int pageSize;  // 设置的页数
        /// <summary>
        /// 1-based page number set by Operate before each list query; 0 is replaced with 1.
        /// </summary>
        public int Page { get; set; }
        /// <summary>
        /// Rows per page set by Operate; 0 is replaced with 50.
        /// </summary>
        public int Rows { get; set; }

        /// <summary>
        /// Community ID parsed once in the constructor; every query filter and every saved model in
        /// this class is bound to it.
        /// </summary>
        readonly int commId;
        readonly string connStr;
        /// <summary>
        /// Connection string for the paged list queries; writes never use it.
        /// </summary>
        readonly string connStrRead;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CommActivityNew()
        {
            commId = AppGlobal.StrToInt(Bp.LoginCommID);
            connStr = Bp.LoginSQLConnStr;
            // When Bp.LoginSQLConnStr_Read is null, empty or whitespace the main connection string
            // is reused, so list queries then run against the main database.
            connStrRead = string.IsNullOrWhiteSpace(Bp.LoginSQLConnStr_Read) ? connStr : Bp.LoginSQLConnStr_Read;
        }

        /// <summary>
        /// 活动
        /// </summary>
        public override string Operate(string OpType, DataTable Attribute)
        {
            // Operation names not matched below fall through the switch and return this empty
            // string.
            string str = string.Empty;
            // Only the first row of the input is read; an empty table throws here.
            var dr = Attribute.Rows[0];

            // A cell value of 0 is turned into 1 just like the default, e.g. page=0 gives Page=1
            // while page=3 stays 3.
            Page = AppGlobal.GetCellValue<int>(dr, "page", 1) == 0 ? 1 : AppGlobal.GetCellValue<int>(dr, "page", 1);
            // Same rule for page size: 0 becomes 50, e.g. rows=20 stays 20.
            Rows = AppGlobal.GetCellValue<int>(dr, "rows", 50) == 0 ? 50 : AppGlobal.GetCellValue<int>(dr, "rows", 50);

            //Page和rows第一次加载会为0，这里处理下，兼容同比页面和移动端页面。
            //page rows都为空时 会报错，所以为空时设置默认值1和50，或自行判断。
            switch (OpType)
            {
                // 活动
                case "CommActivityList":
                    str = GetCommActivityList(dr);
                    break;
                case "AddCommActivity":
                    str = AddCommActivity(dr);
                    break;
                case "UpdateCommActivity":
                    str = UpdateCommActivity(dr);
                    break;
                case "DeleteCommActivity":
                    str = DeleteCommActivity(dr);
                    break;
                // 活动详情
                case "CommActivityPersonList":
                    str = GetCommActivityPersonList(dr);
                    break;
                case "AddCommActivityPerson":
                    str = AddCommActivityPerson(dr);
                    break;
                case "UpdateCommActivityPerson":
                    str = UpdateCommActivityPerson(dr);
                    break;
                case "DeleteCommActivityPerson":
                    str = DeleteCommActivityPerson(dr);
                    break;
            }
            return str;
        }

        #region 活动
        /// <summary>
        /// Builds an SQL filter from the optional search fields and returns one page of activities
        /// as EasyUI grid JSON, ordered by CreateTime.
        /// </summary>
        private string GetCommActivityList(DataRow row)
        {
            string actCategory = AppGlobal.GetCellValue<string>(row, "ActivityCategory", null);  // 活动类别
            string actTheme = AppGlobal.GetCellValue<string>(row, "ActivityTheme", null);        // 活动主题，模糊查询
            long sponCustId = AppGlobal.GetCellValue<long>(row, "SponsorCustId", 0);             // 主办方用户编号
            // -1 is the "no filter" value for this and the three flag fields below; any other
            // value, 0 included, is added as an equality test.
            int isCharge = AppGlobal.GetCellValue<int>(row, "IsCharge", -1);                     // 是否收费，0、否 1、是
            int isOnlineRegistr = AppGlobal.GetCellValue<int>(row, "IsOnlineRegistr", -1);       // 在线登记，0、否 1、是
            int isApproved = AppGlobal.GetCellValue<int>(row, "IsApproved", -1);                 // 是否审核，0、否 1、是
            int isCloseDisplay = AppGlobal.GetCellValue<int>(row, "IsCloseDisplay", -1);        // 是否在外面显示，0、否 1、是

            // 搜索条件
            StringBuilder advancedSearchSQL = new StringBuilder(string.Format(" AND CommId={0} AND IsDelete=0 ", commId));

            // The filter always starts with the community and not-deleted conditions; category is
            // skipped when empty or "全部", and single quotes in text values are doubled so a value
            // such as O'Neil is written as O''Neil inside the literal.
            if (!string.IsNullOrEmpty(actCategory) && actCategory != "全部")
                advancedSearchSQL.AppendFormat(" AND ActivitiesCategory='{0}' ", actCategory.Replace("'", "''"));
            // Theme becomes a contains match, e.g. "run" turns into LIKE '%run%'.
            if (!string.IsNullOrEmpty(actTheme))
                advancedSearchSQL.AppendFormat(" AND ActivitiesTheme LIKE '%{0}%' ", actTheme.Replace("'", "''"));
            // The sponsor filter applies only to positive IDs; 0 or negatives are treated as
            // absent.
            if (sponCustId > 0)
                advancedSearchSQL.AppendFormat(" AND CustId={0} ", sponCustId);
            if (isCharge != -1)
                advancedSearchSQL.AppendFormat(" AND IsCharge={0} ", isCharge);
            if (isOnlineRegistr != -1)
                advancedSearchSQL.AppendFormat(" AND IsOnlineRegistr={0} ", isOnlineRegistr);
            if (isApproved != -1)
                advancedSearchSQL.AppendFormat(" AND IsApproved={0} ", isApproved);
            if (isCloseDisplay != -1)
                advancedSearchSQL.AppendFormat(" AND IsCloseDisplay={0} ", isCloseDisplay);

            // Paged query over the activity view keyed by ActivitiesId, sorted by CreateTime,
            // using Page and Rows from Operate; the two out parameters land in the class fields.
            DataSet datSet = BaseGetData.GetList(
                connStrRead,
                out pageCount,
                out pageSize,
                advancedSearchSQL.ToString(),
                Page,
                Rows,
                "CreateTime",
                1,
                "View_HSPR_CommActivities_New_Filete",
                "ActivitiesId");

            return JSONHelper.ToEasyUiGrid(datSet);
        }
        /// <summary>
        /// Inserts a new activity built from the row and reports the outcome as ResultJson.
        /// </summary>
        private string AddCommActivity(DataRow row)
        {
            try
            {
                // 数据组合
                var activityModel = Common.JSONHelper.JsonToObject<Tb_HSPR_CommActivities_New>(Common.JSONHelper.FromDataRow(row));
                // The end date is formatted as yyyy-MM-dd and reparsed with 23:59:59, so an
                // activity ending on some day at 10:00 is stored as that day at 23:59:59.
                activityModel.ActivitiesEndDate = AppGlobal.StrToDate(activityModel.ActivitiesEndDate.ToString("yyyy-MM-dd") + " 23:59:59");
                // Any CommId in the row is overwritten so the record belongs to the logged-in
                // community.
                activityModel.CommId = commId;
                if (activityModel.OnlineRegistrEndDate.HasValue)
                {
                    // Same end-of-day rule for the optional online registration deadline; a null
                    // deadline stays null.
                    activityModel.OnlineRegistrEndDate = AppGlobal.StrToDate(Convert.ToDateTime(activityModel.OnlineRegistrEndDate).ToString("yyyy-MM-dd") + " 23:59:59");
                }

                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // The insert's return value is turned into a string, and any non-empty result
                    // counts as success.
                    bool result = !string.IsNullOrEmpty(Convert.ToString(conn.Insert(activityModel)));
                    return JSONHelper.FromObject(new ResultJson(result, "添加" + (!result ? "失败" : "成功") + "！"));
                }
            }
            catch (Exception ex)
            {
                return JSONHelper.FromObject(new ResultJson(ex.Message));
            }
        }
        /// <summary>
        /// Updates an activity only after confirming its ID exists under this community, stamping
        /// LastModifyTime.
        /// </summary>
        private string UpdateCommActivity(DataRow row)
        {
            try
            {
                // 数据组合
                var activityModel = Common.JSONHelper.JsonToObject<Tb_HSPR_CommActivities_New>(Common.JSONHelper.FromDataRow(row));
                activityModel.LastModifyTime = DateTime.Now;
                activityModel.CommId = commId;
                // End-of-day rule as in AddCommActivity, applied before the write.
                activityModel.ActivitiesEndDate = AppGlobal.StrToDate(activityModel.ActivitiesEndDate.ToString("yyyy-MM-dd") + " 23:59:59");
                if (activityModel.OnlineRegistrEndDate.HasValue)
                {
                    activityModel.OnlineRegistrEndDate = AppGlobal.StrToDate(Convert.ToDateTime(activityModel.OnlineRegistrEndDate).ToString("yyyy-MM-dd") + " 23:59:59");
                }

                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // The ID for the ownership check is read from the row directly, while Update
                    // matches on the model's key property.
                    string actID = AppGlobal.GetCellValue<string>(row, "ActivitiesId", null);
                    string chksql = @"SELECT COUNT(1) FROM dbo.Tb_HSPR_CommActivities_New WHERE ActivitiesId = @ActivitiesId AND CommId = @CommId";
                    // No row with that ID in this community means the update is refused without
                    // touching the table; IsDelete is not checked here, so soft-deleted activities
                    // can still be updated.
                    if (conn.ExecuteScalar<int>(chksql, new { ActivitiesId = actID, CommId = commId }) == 0)
                    {
                        return JSONHelper.FromObject(new ResultJson(false, "更新失败！"));
                    }
                    // Update returns false when no row matched the model's key, which is reported
                    // as failure.
                    bool result = conn.Update(activityModel);
                    return JSONHelper.FromObject(new ResultJson(result, "更新" + (!result ? "失败" : "成功") + "！"));
                }
            }
            catch (Exception ex)
            {
                return JSONHelper.FromObject(new ResultJson(ex.Message));
            }
        }
        /// <summary>
        /// Soft-deletes an activity in two steps: a read that explains why deletion is refused,
        /// then a guarded UPDATE.
        /// </summary>
        private string DeleteCommActivity(DataRow row)
        {
            string actID = AppGlobal.GetCellValue<string>(row, "ActivitiesId", null);   // 活动编号

            // 1、检测是否能删除
            using (IDbConnection conn = new SqlConnection(connStr))
            {
                // The subquery yields IsApproved of the live row, or -1 through ISNULL when no
                // undeleted row matches in this community.
                string chksql = @"SELECT ISNULL((SELECT IsApproved FROM dbo.Tb_HSPR_CommActivities_New WHERE ActivitiesId = @ActivitiesId AND CommId = @CommId AND IsDelete = 0),-1)";
                int isApproved = conn.ExecuteScalar<int>(chksql, new { ActivitiesId = actID, CommId = commId });
                // -1 means missing or already deleted and 1 means approved; any other value goes
                // on to the delete step.
                if (isApproved == -1)
                {
                    return JSONHelper.FromObject(new ResultJson(false, "数据已删除或数据不存在！"));
                }
                else if (isApproved == 1)
                {
                    return JSONHelper.FromObject(new ResultJson(false, "已审核数据无法删除！"));
                }
            }


            // 则删除
            try
            {
                // The UPDATE repeats IsApproved=0 and IsDelete=0, so if the row changed after the
                // check nothing is affected and failure is reported; a value such as IsApproved=2
                // passes the check above but also ends here as failure.
                string sql = @"UPDATE dbo.Tb_HSPR_CommActivities_New SET IsDelete = 1, DelTime = GETDATE() WHERE ActivitiesId = @ActivitiesId AND CommId = @CommId AND IsApproved=0 AND IsDelete = 0 ";
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Success means at least one row was flagged.
                    bool result = conn.Execute(sql, new { ActivitiesId = actID, CommId = commId }) > 0;
                    return JSONHelper.FromObject(new ResultJson(result, "删除" + (!result ? "失败" : "成功") + "！"));
                }
            }
            catch (Exception ex)
            {
                return JSONHelper.FromObject(new ResultJson(ex.Message));
            }
        }
        #endregion

        #region 活动详情
        /// <summary>
        /// Returns one page of non-deleted person records for one activity as EasyUI grid JSON,
        /// sorted by RegisTime.
        /// </summary>
        private string GetCommActivityPersonList(DataRow row)
        {
            string actID = AppGlobal.GetCellValue<string>(row, "ActivitiesId", null);

            // The activity ID is written as a quoted text literal with single quotes doubled; a
            // null ID leaves the quotes empty.
            string advancedSearchSQL = string.Format(" AND CommId={0} AND IsDelete=0 AND ActivitiesId = '{1}' ", commId, actID == null ? null : actID.Replace("'", "''"));

            DataSet datSet = BaseGetData.GetList(
                connStrRead,
                out pageCount,
                out pageSize,
                advancedSearchSQL,
                Page,
                Rows,
                "RegisTime",
                1,
                "View_HSPR_CommActivitiesPerson_New_Filter",
                "ActivitiesPersonId");

            return JSONHelper.ToEasyUiGrid(datSet);
        }
        /// <summary>
        /// Inserts a person record bound to this community; success is judged as in
        /// AddCommActivity.
        /// </summary>
        private string AddCommActivityPerson(DataRow row)
        {
            try
            {
                Tb_HSPR_CommActivitiesPerson_New model = Common.JSONHelper.JsonToObject<Tb_HSPR_CommActivitiesPerson_New>(Common.JSONHelper.FromDataRow(row));
                model.CommId = commId;

                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    bool result = !string.IsNullOrEmpty(Convert.ToString(conn.Insert(model)));
                    return JSONHelper.FromObject(new ResultJson(result, "添加" + (!result ? "失败" : "成功") + "！"));
                }
            }
            catch (Exception ex)
            {
                return JSONHelper.FromObject(new ResultJson(ex.Message));
            }
        }
        /// <summary>
        /// Updates a person record after the same community ownership check used for activities,
        /// stamping LastModifyTime.
        /// </summary>
        private string UpdateCommActivityPerson(DataRow row)
        {
            try
            {
                Tb_HSPR_CommActivitiesPerson_New model = Common.JSONHelper.JsonToObject<Tb_HSPR_CommActivitiesPerson_New>(Common.JSONHelper.FromDataRow(row));
                model.CommId = commId;
                model.LastModifyTime = DateTime.Now;

                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    string actPersonId = AppGlobal.GetCellValue<string>(row, "ActivitiesPersonId", null);
                    string chksql = @"SELECT COUNT(1) FROM dbo.Tb_HSPR_CommActivitiesPerson_New WHERE ActivitiesPersonId = @ActivitiesPersonId AND CommId = @CommId";
                    // Zero matches under this community returns failure before any write.
                    if (conn.ExecuteScalar<int>(chksql, new { ActivitiesPersonId = actPersonId, CommId = commId }) == 0)
                    {
                        return JSONHelper.FromObject(new ResultJson(false, "更新失败！"));
                    }
                    bool result = conn.Update(model);
                    return JSONHelper.FromObject(new ResultJson(result, "更新" + (!result ? "失败" : "成功") + "！"));
                }
            }
            catch (Exception ex)
            {
                return JSONHelper.FromObject(new ResultJson(ex.Message));
            }
        }
        /// <summary>
        /// Soft-deletes one person record by ID within this community.
        /// </summary>
        private string DeleteCommActivityPerson(DataRow row)
        {
            string actPersonId = AppGlobal.GetCellValue<string>(row, "ActivitiesPersonId", null);
            try
            {
                // Unlike activity deletion there is no approval check and no IsDelete condition,
                // so a row that is already flagged still matches and gets a new DelTime.
                string sql = @"UPDATE dbo.Tb_HSPR_CommActivitiesPerson_New SET IsDelete = 1, DelTime = GETDATE() WHERE ActivitiesPersonId = @ActivitiesPersonId AND CommId = @CommId";
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    bool result = conn.Execute(sql, new { ActivitiesPersonId = actPersonId, CommId = commId }) > 0;
                    return JSONHelper.FromObject(new ResultJson(result, "删除" + (!result ? "失败" : "成功") + "！"));
                }
            }
            catch (Exception ex)
            {
                return JSONHelper.FromObject(new ResultJson(ex.Message));
            }
        }
        #endregion
    }
}
