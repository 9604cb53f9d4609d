/*
 * Extends the person-change and person-list classes with methods for their _1824 tables and with
 * role and user updates. Each _1824 method forwards to a static table object for the matching
 * _1824 table. SaveRoleChange and UpdateRole go straight to Db. A change's role results are
 * written one row at a time with SaveRoleChange and then applied together by UpdateRole, which
 * passes the change ID to a stored procedure.
 */
using System.Data;
using System.Data.SqlClient;
using ELBELIA.Model.Pm;

namespace ELBELIA.BLL.Pm
{
    /// <summary>人事变更；公司 1824 的变更记在 Tb_Pm_Change_1824（*_1824 方法）</summary>
    public partial class Bll_Tb_Pm_Change
    {
        /// <summary>
        /// Static and shared by every instance, so the _1824 methods never touch the Tb_Pm_Change
        /// table bound in this class's constructor.
        /// </summary>
        private static readonly BllTable<Tb_Pm_Change_1824> T1824 = new BllTable<Tb_Pm_Change_1824>("Tb_Pm_Change_1824", "Id");

        public int Add_1824(Tb_Pm_Change_1824 model) { return T1824.Add(model); }

        public int Update_1824(Tb_Pm_Change_1824 model) { return T1824.Update(model); }

        public Tb_Pm_Change_1824 GetModel_1824(string id) { return T1824.GetModel(id); }

        public DataSet GetList_1824(string strWhere) { return T1824.GetList(strWhere); }

        /// <summary>记一条变更的岗位/权限结果（Tb_Pm_RoleChange）</summary>
        public int SaveRoleChange(string changeId, string pid, string userCode, string roleCode, string oprLevelCode, string depCode)
        {
            // The row Id comes from NEWID() on the server. A null pid is stored as NULL, and each
            // call inserts one row, so a change with several role results needs several calls.
            return Db.ExecuteSql("INSERT INTO Tb_Pm_RoleChange (Id,ChangeID,Pid,UserCode,RoleCode,OprLevelCode,DepCode) VALUES (NEWID(),@ChangeID,@Pid,@UserCode,@RoleCode,@OprLevelCode,@DepCode)",
                new SqlParameter("@ChangeID", changeId), new SqlParameter("@Pid", (object)pid ?? System.DBNull.Value),
                new SqlParameter("@UserCode", userCode), new SqlParameter("@RoleCode", roleCode),
                new SqlParameter("@OprLevelCode", oprLevelCode), new SqlParameter("@DepCode", depCode));
        }

        /// <summary>按变更 changeId 记下的岗位/权限结果更新用户权限（存储过程 Proc_Pm_Change_UpdateRole）</summary>
        public void UpdateRole(string changeId)
        {
            // Reads the rows SaveRoleChange stored under this change ID, so those inserts must
            // come first; the ID is declared as VarChar(36).
            Db.RunProcedure("Proc_Pm_Change_UpdateRole", new IDataParameter[] { new SqlParameter("@Id", SqlDbType.VarChar, 36) { Value = changeId } });
        }
    }

    public partial class Bll_Tb_Pm_PersonList
    {
        /// <summary>
        /// A separate static object from the one in Bll_Tb_Pm_Change, despite the same field name.
        /// </summary>
        private static readonly BllTable<Tb_Pm_PersonList_1824> T1824 = new BllTable<Tb_Pm_PersonList_1824>("Tb_Pm_PersonList_1824", "Id");

        public Tb_Pm_PersonList_1824 GetModel_1824(string id) { return T1824.GetModel(id); }

        public int Update_1824(Tb_Pm_PersonList_1824 model) { return T1824.Update(model); }

        /// <summary>停用登录名为 loginCode 的系统用户（Tb_Sys_User.IsDelete=1）</summary>
        public int DeleteUserByLoginCode(string loginCode)
        {
            // Sets a flag instead of removing rows and returns how many users matched. A null
            // loginCode becomes NULL, and LoginCode=NULL matches no row under the default
            // ANSI_NULLS setting.
            return Db.ExecuteSql("UPDATE Tb_Sys_User SET IsDelete=1 WHERE LoginCode=@LoginCode", new SqlParameter("@LoginCode", (object)loginCode ?? System.DBNull.Value));
        }
    }
}
