/*
 * Handles tree-maintenance requests for workflow flow-sort categories. Operate dispatches on the
 * operation type to Search, Delete or Save. Each of these reads its inputs from the first row of
 * the request table and returns EasyUI tree JSON, "true", or a message prefixed with "false:".
 * Save refuses system-configured categories, inserts or updates the row, and fills an empty
 * document URL from a per-user cache entry. Delete refuses while live children exist or the
 * category is system-configured, then removes the category and its workflow. Search loads either a
 * parent's children or the matches for a name.
 */
using System;
using System.Data;
using System.Web;
using Common;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessRule;
using DBComTables.OAWorkFlow;

namespace Libraries
{
    /// <summary>
    /// 工作流程管理Libraries
    /// </summary>
    public class WorkFlowManage : PubInfo
    {
        private BasePage Bp = new BasePage();

        //方法
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">JSON数据</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string Result = "";
            // Data must hold at least one row. Rows[0] throws otherwise, even for an operation
            // type that is not handled.
            DataRow Dr = Data.Rows[0];
            DataSet TmpDataSet = new DataSet();

            // An operation type that matches no case returns an empty string.
            switch (OpType)
            {
                case "Search": Result = (Search(Data)); break;
                case "Delete": Result = (Delete(Data)); break;
                case "Save": Result = (Save(Data)); break;
            }
            return Result;
        }

        private string Save(DataTable Data)
        {
            DataRow Dr = Data.Rows[0];
            TbWorkFlowInstance tmpwf = new TbWorkFlowInstance();
            tmpwf.SQLEx = " AND Tb_Dictionary_InstanceType_DictionaryCode='0001' AND InstanceId=" + AppGlobal.StrToInt(Dr["InfoId"].ToString());

            TbWorkFlowFlowSort tmpfs = new TbWorkFlowFlowSort();
            tmpfs.SQLEx = " AND InfoId=" + AppGlobal.StrToInt(Dr["InfoId"].ToString());
            DataTable tmpdt = new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSort_Base_Filter(ref tmpfs);
            if (tmpdt.Rows.Count > 0)
            {
                // A SystemSign greater than zero marks a system-configured category. Such a row
                // cannot be saved, whether the request is add or edit.
                if (AppGlobal.StrToInt(tmpdt.Rows[0]["SystemSign"].ToString()) > 0)
                {
                    return "false:此流程分类为系统配置，不能修改。";
                }
            }
            TbWorkFlowFlowSort inModel = BaseModel<TbWorkFlowFlowSort>.ToModel(Dr);
            inModel.FlowSortName = inModel.FlowSortName.Trim();
            if (Dr["OpType"].ToString() == "add")
            {
                //框架URL赋值，如果没有指定，指向相应表单url
                if (Dr["DocumentUrl"].ToString() == "")
                {
                    // When the request gives no DocumentUrl, the value comes from the cache entry
                    // named "WEBTEMPLATE_" plus the login user code. The entry is removed whether
                    // or not it was used, so it cannot carry over into that user's next save.
                    inModel.DocumentUrl = Common.CacheManager.GetStr("WEBTEMPLATE_" + Bp.LoginUserCode);
                }
                Common.CacheManager.Remove("WEBTEMPLATE_" + Bp.LoginUserCode);
                new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSort_Base_Insert(ref inModel);
            }


            // An OpType other than add or edit skips both writes but still reloads and returns the
            // node.
            if (Dr["OpType"].ToString() == "edit")
            {
                //框架URL赋值，如果没有指定，指向相应表单url
                if (Dr["DocumentUrl"].ToString() == "")
                {
                    inModel.DocumentUrl = Common.CacheManager.GetStr("WEBTEMPLATE_" + Bp.LoginUserCode);
                }
                Common.CacheManager.Remove("WEBTEMPLATE_" + Bp.LoginUserCode);
                new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSort_Base_Update(ref inModel);
            }
            TbWorkFlowFlowSort tmpModel = inModel;
            // tmpModel is the same object as inModel, so this filter is set on the model just
            // saved. The filter reloads the non-deleted row with the InfoId read after the insert
            // or update call that took the model by ref.
            tmpModel.SQLEx = " AND ISNULL(IsDelete,0)=0 AND InfoId=" + AppGlobal.StrToInt(inModel.InfoId.ToString()).ToString();
            DataTable myTab = new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSort_Base_Filter(ref tmpModel);
            // 加载子节点信息
            DataColumn tmpColumn = new DataColumn();
            tmpColumn.ColumnName = "ChildCount";
            tmpColumn.DataType = System.Type.GetType("System.String");
            myTab.Columns.Add(tmpColumn);
            DataRow tmpRow = myTab.Rows[0];

            // ChildCount is added and fixed at "0" for the returned node. Children are not counted
            // here.
            tmpRow["ChildCount"] = "0";
            //generate json
            EasyUiTree TmpTree = new EasyUiTree();
            // Passes the saved node's own Pid as the parent to load, so the JSON describes that
            // single node under its parent.
            string Json = TmpTree.GetTreeJsonByTable_Asynchronous(myTab, "InfoId", "FlowSortName", "Pid", tmpRow["Pid"].ToString(), "Pid,SystemSign,Sort,IsDelete");
            return Json;
        }

        private string Delete(DataTable Data)
        {
            DataRow Dr = Data.Rows[0];
            //判断子节点
            TbWorkFlowFlowSort tmpModel = new TbWorkFlowFlowSort();
            // Children are rows whose Pid equals this InfoId and whose IsDelete is null or 0.
            // Soft-deleted children do not block deletion.
            tmpModel.SQLEx = " AND ISNULL(IsDelete,0)=0 AND Pid=" + AppGlobal.StrToInt(Dr["InfoId"].ToString()).ToString();
            DataTable tmpDataTab = new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSort_Base_Filter(ref tmpModel);
            if (tmpDataTab.Rows.Count > 0)
            {
                return "false:尚有下级类别，无法删除。";
            }
            else
            {
                // Reuses the same filter model to look up the category itself for its SystemSign.
                tmpModel.SQLEx = " AND InfoId=" + AppGlobal.StrToInt(Dr["InfoId"].ToString()).ToString();
                tmpDataTab = new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSort_Base_Filter(ref tmpModel);
                if (tmpDataTab.Rows.Count > 0)
                {
                    if (AppGlobal.StrToInt(tmpDataTab.Rows[0]["SystemSign"].ToString()) > 0)
                    {
                        return "false:此流程分类为系统配置，不能删除。";
                    }
                }
                // Any exception from the delete is reported as the category being used by the
                // public office module, and the workflow removal below is then skipped.
                try
                {
                    new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSort_Base_Delete(AppGlobal.StrToInt(Dr["InfoId"].ToString()));
                }
                catch (Exception)
                {
                    return "false:已应用于公共办公模块，不能删除";
                }
                // Runs only after the category row is gone. It deletes the category's workflow
                // under type code "0001", the same code Save puts in its instance-type filter.
                new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(Dr["InfoId"].ToString()), "0001");
                return "true";
            }
        }

        private string Search(DataTable Data)
        {
            DataTable TmpDt = new DataTable();
            string LoadPid;
            // A non-blank FlowSortName selects name search. Otherwise the request's LoadPid
            // chooses the parent whose children are loaded.
            if (Data.Columns.Contains("FlowSortName") && Data.Rows[0]["FlowSortName"].ToString().Trim() != "")
            {
                TmpDt = new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSortByFlowSortName_Base_SQLFilter(Data.Rows[0]["FlowSortName"].ToString());
                // When the name matches, the first match's Pid becomes the parent passed to the
                // tree builder. With no match, "-1" is passed.
                if (TmpDt != null && TmpDt.Rows.Count > 0)
                    LoadPid = TmpDt.Rows[0]["Pid"].ToString();
                else
                    LoadPid = "-1";
            }
            else
            {
                // This path requires a LoadPid column in the request. It is used both to filter
                // the rows and as the tree's parent.
                LoadPid = Data.Rows[0]["LoadPid"].ToString();
                TmpDt = new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_FlowSort_Base_SQLFilter(Data.Rows[0]["LoadPid"].ToString());
            }
            EasyUiTree TmpTree = new EasyUiTree();
            // Both search paths build JSON the same way, keyed by InfoId and labelled by
            // FlowSortName, with Pid linking each node to its parent.
            string Json = TmpTree.GetTreeJsonByTable_Asynchronous(TmpDt, "InfoId", "FlowSortName", "Pid", LoadPid, "Pid,SystemSign,Sort,IsDelete");
            return Json;
        }
    }
}
