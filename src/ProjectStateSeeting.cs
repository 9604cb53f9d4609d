/*
 * Maintains approval-state settings stored as a parent/child tree in Tb_HSPR_ProjectStateSeeting:
 * listing it as EasyUI tree JSON, saving one node, and soft-deleting a node. Operate reads the
 * first input row and dispatches on the operation name, returning an empty string for names it
 * does not match. Save and Del return a serialized ExecResult whose result flag is true only when
 * the SQL changed at least one row; on an exception msg is set and data carries the full exception
 * text.
 */
using System;
using System.Data;
using System.Text;
using HM.Model;
using HM.Model.HSPR;
using HM.Model.PublicModel;
using HM.DBUtility;
using Newtonsoft.Json;

namespace Libraries
{
    /// <summary>
    /// 审批状态设置
    /// </summary>
    public class ProjectStateSeeting : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string str = "";
            // At least one input row is required; an empty table throws here.
            DataRow dr = Data.Rows[0];
            DataSet ds = new DataSet();
            string strSQL = string.Empty;
            StringBuilder strWhere = new StringBuilder();
            switch (OpType)
            {
                case "GetList":
                    str = GetList(dr);
                    break;
                case "Save":
                    str = Save(dr);
                    break;
                case "Del":
                    str = Del(dr);
                    break;
            }
            return str;
        }

        /// <summary>
        /// 获取列表信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetList(DataRow dr)
        {
            try
            {
                // All non-deleted rows in Sort order; a null IsDelete counts as not deleted.
                string sqlTxt = " select * from dbo.Tb_HSPR_ProjectStateSeeting where ISNULL(IsDelete,0)=0 order by Sort ";
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sqlTxt).Tables[0];
                EasyUiTree tree = new EasyUiTree();
                // Nodes are linked by ID and ParentID with TypeName as the label; the last
                // argument lists the fields copied into each node.
                string strHtmlTree = tree.GetTreeJsonByTable(dt, "ID", "TypeName", "ParentID", "", "ID,ParentID,Sort,TypeName");
                return strHtmlTree;
            }
            catch (Exception e)
            {
                ExecResult execResult = new ExecResult();
                execResult.msg = "程序异常!";
                execResult.data = e.ToString();
                return JsonConvert.SerializeObject(execResult);
            }
        }

        /// <summary>
        /// 保存审批状态设置
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string Save(DataRow dr)
        {
            ExecResult execResult = new ExecResult();
            string strSql = string.Empty;               
            try
            {
                Tb_HSPR_ProjectStateSeeting model = new Tb_HSPR_ProjectStateSeeting();
                AppGlobal.FillModel(dr, model);
                // An empty ID marks a new node, which gets a fresh GUID and creator stamps and is
                // written with an INSERT; any other ID produces an UPDATE keyed on ID.
                if (model.ID == "")//不存在分类，则新增
                {
                    model.ID = System.Guid.NewGuid().ToString();
                    model.AddUserCode = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetInsertSql<Tb_HSPR_ProjectStateSeeting>(model, "");
                }
                else
                {
                    model.UpdateUserCode = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    // The columns named in this list are left out of the UPDATE, so saving does
                    // not overwrite them.
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_HSPR_ProjectStateSeeting>(model, "", "ID", "IsDelete,AddUserId,AddTime,DelUserCode,DelTime", "");
                }
                // An affected-row count above zero sets result true; zero leaves it false with no
                // message.
                execResult.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception e)
            {                
                execResult.msg = "程序异常!";
                execResult.data = e.ToString();
            }
            return JsonConvert.SerializeObject(execResult);
        }

        /// <summary>
        ///删除信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string Del(DataRow dr)
        {
            ExecResult execResult = new ExecResult();
            string strSql = "";
            try
            {
                // The idList value is treated as one ID, with single quotes doubled before it goes
                // into the literal.
                string id = dr["idList"].ToString().Replace("'", "''");
                int c = 0;
                // Counts live children whose ParentID is this ID; any child blocks the delete, so
                // a branch has to be removed from its leaves upward.
                string sql = "select count(*) from Tb_HSPR_ProjectStateSeeting where ISNULL(IsDelete,0)=0 AND ParentID='"+id+"'";
                c = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql).ToString());
                if(c>0)
                {
                    execResult.msg = "当前类别存在下级，不允许删除!";
                    execResult.result = false;
                    return JsonConvert.SerializeObject(execResult);
                }
                // The row is flagged and stamped with the deleting user and server time rather
                // than removed.
                strSql = " UPDATE Tb_HSPR_ProjectStateSeeting SET IsDelete=1,DelUserCode='" + Bp.LoginUserCode + "',DelTime=GETDATE() WHERE ID ='" + id + "'";
                execResult.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception e)
            {
                execResult.msg = "程序异常!";
                execResult.data = e.ToString();
            }
            return JsonConvert.SerializeObject(execResult);
        }
    }
}
