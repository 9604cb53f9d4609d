/*
 * Each method takes the page's request row, reads fields through CpVal, and either builds a WHERE
 * fragment beginning with " AND " for CpGrid or runs SQL and stored procedures directly. Results
 * go back as JSON grids or as plain strings that the page reads, with "", "1" or "true" meaning
 * success and any other text being a message. Rule saving works through the shared
 * M_SysStandardRule field and B_SysStandardRule. The Excel import validates the sheet in memory
 * before anything is written. Several members just forward to helpers in other parts of the class.
 */
using System;
using System.Data;
using ExcelOleDb;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 基础数据设置: 通用检查标准的查询、判定规则 (Tb_CP_SysStandardRule) 与导入, 系统检查点对象, 发布范围角色, 序号检查
    /// </summary>
    public partial class CpComPatrols
    {
        #region 检查标准模板
        /// <summary>项目 (CommIDs 逗号列表) 用的通用标准</summary>
        public string GeneralStandardSearch_Project(DataRow Row)
        {
            string where = " AND ISNULL(ISDELETE,0)=0";
            // Each comma-separated code is trimmed and stripped of surrounding single quotes
            // before being re-quoted, so "a, 'b'" becomes IN ('a','b'). An empty CommIDs adds no
            // project condition.
            if (CpVal(Row, "CommIDs") != "")
                where += " AND CommID IN (" + string.Join(",", CpVal(Row, "CommIDs").Split(',').Select(s => "'" + AppGlobal.ChkStr(s.Trim().Trim('\'')) + "'")) + ")";
            return CpGrid(Bp.LoginSQLConnStr, Row, where, "CommName,PointName,ObjName,Code", 1, "View_Tb_CP_GeneralStandardsP_Filter", "SysStandId");
        }

        /// <summary>任务级别 (TaskLevelId) 与角色 (RoleCode) 下的通用标准</summary>
        public string GeneralStandardSearch_Role(DataRow Row)
        {
            string where = " AND ISNULL(ISDELETE,0)=0" + Help.GetSqlParamSplicing(Row, new string[,] { { "TaskLevelId", "=" } });
            if (CpVal(Row, "RoleCode") != "")
                where += " AND CHARINDEX('" + AppGlobal.ChkStr(CpVal(Row, "RoleCode")) + "', RoleCode)>0";
            return CpGrid(Bp.LoginSQLConnStr, Row, where, "CommName,PointName,ObjName,Code", 0, "View_Tb_CP_GeneralStandardsSearchRole_Filter", "SysStandId");
        }

        /// <summary>标准 (SysStandId) 的判定规则</summary>
        public string GetStandardRuleList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Help.GetSqlParamSplicing(Row, new string[,] { { "SysStandId", "=" } });
            return CpGrid(Bp.LoginSQLConnStr, Row, where, "Id", 0, "Tb_CP_SysStandardRule", "Id");
        }

        /// <summary>保存判定规则 (没有 Id 时新增)</summary>
        public string SaveStandardRule(DataRow Row)
        {
            // The request row is copied into the shared M_SysStandardRule field, so the field
            // keeps the values of the last save.
            AppGlobal.FillModel(Row, M_SysStandardRule);
            // An empty Id selects insert with a new GUID; otherwise the existing rule is updated.
            // Exceptions from Add or Update propagate, and on success the result is "1".
            if (string.IsNullOrEmpty(M_SysStandardRule.Id))
            {
                M_SysStandardRule.Id = Guid.NewGuid().ToString();
                B_SysStandardRule.Add(M_SysStandardRule);
            }
            else
                B_SysStandardRule.Update(M_SysStandardRule);
            return "1";
        }

        public string SelRuleDetail(DataRow Row)
        {
            // CpTable turns a missing result into an empty table, so an unknown Id gives an empty
            // JSON list.
            return JSONHelper.FromDataTable(CpTable(B_SysStandardRule.GetList("Id='" + AppGlobal.ChkStr(CpVal(Row, "Id")) + "'")));
        }

        /// <summary>删除判定规则 (Id 逗号列表): 标记删除</summary>
        public string DelStandardRule(DataRow Row)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(PubConstant.PrivateConnectionString))
                    conn.Execute("UPDATE Tb_CP_SysStandardRule SET IsDelete=1 WHERE Id IN @Ids", new { Ids = SplitIdList(CpVal(Row, "Id")) });
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// 导入检查标准: 上传的 Excel 表 (FilePath, TableName) 须有 标准编号、通用点位、点位对象 三列且都填了,
        /// 整表交 Proc_Tb_CP_SysStandard_Import 对照点位、对象并写入; 成功为 "true", 否则为提示
        /// </summary>
        public string ImportGeneralStandardSettingt(DataRow Row)
        {
            DataTable dt = new DataTable();
            try
            {
                // Any failure while opening or reading the workbook, such as a bad path or sheet
                // name, gives the same file-error message.
                using (OleDbConnection conn = new OleDbConnection(AppGlobal.GetExcelVersionConnection(CpVal(Row, "FilePath"))))
                    new OleDbDataAdapter("SELECT * FROM [" + AppGlobal.ChkStr(CpVal(Row, "TableName")) + "]", conn).Fill(dt);
            }
            catch (Exception)
            {
                return "上传的Excel文件错误!";
            }
            string[] must = { "标准编号", "通用点位", "点位对象" };
            if (must.Any(c => !dt.Columns.Contains(c)))
                return "模版错误,请重新下载模版!";
            // dt.Select() returns a separate array of rows, so rows can be removed from dt.Rows
            // while it is being enumerated.
            foreach (DataRow r in dt.Select().Where(r => Help.GetIsRowEmpty(dt, r, dt.Columns.Count)))
                dt.Rows.Remove(r);
            if (dt.Rows.Count == 0)
                return "模版数据不完善,必须填写一行以上有效数值,请完善数据!";
            // The first blank required cell stops the import. The reported row is i + 2 because
            // the sheet's first row holds the headers and i counts from zero, so i = 0 is sheet
            // row 2.
            for (int i = 0; i < dt.Rows.Count; i++)
                foreach (string c in must.Where(c => dt.Rows[i][c].ToString().Trim() == ""))
                    return string.Format("第{0}行[{1}]列为必填项,系统检测到导入的数据中存在空值,导入失败！", i + 2, c);
            // The whole cleaned table goes to the procedure as @dt. An empty first cell, or no
            // result at all, counts as success and becomes "true".
            string msg = CpFirst(new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedure("Proc_Tb_CP_SysStandard_Import", new[] { CpPar("@dt", dt), CpPar("@UserCode", bp.LoginUserCode) }, "ds"));
            return msg == "" ? "true" : msg;
        }

        /// <summary>导入检查标准前预览上传的 Excel 表 (同检查点模板)</summary>
        public string BindImportStandardTemplate(DataRow Row)
        {
            return BindImportPointTemplate(Row);
        }

        /// <summary>巡更计划模板选标准时查询通用标准 (同通用标准维护的查询)</summary>
        public string HeadquartersBasicQuery_sysStandardSearch(DataRow Row)
        {
            return GetGeneralStandardSettingEditList(Row);
        }
        #endregion

        #region 公共基础信息-系统检查点
        /// <summary>删除一个系统检查点对象 (Id): 已被通用标准用到时不删</summary>
        public string DeleteSysPointObjectById(DataRow Row)
        {
            return DeleteSysPointObjByIdList(Row);
        }
        #endregion

        #region 公共方法
        /// <summary>任务发布范围可选的角色 (不属部门的角色), 按 RoleName 查</summary>
        public string GetCommRoleList(DataRow Row)
        {
            // Only roles whose DepCode is null or empty are listed; RoleName is matched with the
            // "like" operator.
            string where = " AND ISNULL(DepCode,'')=''" + Help.GetSqlParamSplicing(Row, new string[,] { { "RoleName", "like" } });
            return CpGrid(Bp.LoginSQLConnStr, Row, where, "RoleCode", 0, "view_Sys_Role_Filter", "RoleCode");
        }

        /// <summary>Operate 的序号检查: 答案为结果 JSON</summary>
        public string GetIsSortRepeat(DataRow row)
        {
            // Passes 0 as the second argument of the overload.
            return GetIsSortRepeat(row, 0);
        }

        public string GetIsSortRepeatProjectPoint(DataRow row)
        {
            return GetIsSortRepeatProjectPoint(row, 0);
        }

        public string CheckSortRepeatRiskLevel(DataRow row)
        {
            return CheckSortRepeatRiskLevel(row, 0);
        }
        #endregion
    }
}
