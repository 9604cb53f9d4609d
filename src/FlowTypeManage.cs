/*
 * Maintains flow type records keyed by TypeCode. Add and update map the request row onto a
 * TbCommonFlowType model. InsUpdate walks a JSON batch of edited rows and updates or inserts each.
 * Delete removes by TypeCode, and search pages the full Tb_Common_FlowType table into EasyUI grid
 * JSON. Write branches return "true" or "false" text with exceptions swallowed, and an
 * unrecognised OpType returns an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing.Imaging;
using KernelDev;  //调用核心服务
using BusinessRule;

namespace Libraries
{
    public class FlowTypeManage : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            DataSet objDS = new DataSet();
            // At least one row is required; an empty table throws here.
            DataRow DR = Data.Rows[0];

            StringBuilder FilterStr = new StringBuilder();
            int intRows;
            int intPage;

            string strReturn = "";
            string strTypeCode = "";

            if (Data.Columns.Contains("TypeCode"))
            {
                strTypeCode = DR["TypeCode"].ToString();
            }

            //传递数据参数
            DBComTables.Common.TbCommonFlowType objDBModel = new DBComTables.Common.TbCommonFlowType();
            if (OpType == "add" || OpType == "update")
            {
                // Only add and update fill the model; elsewhere it stays an empty instance.
                objDBModel = BaseModel<DBComTables.Common.TbCommonFlowType>.ToModel(DR);
            }

            DataTable dtUpdate=null;
            //进行操作
            switch (OpType)
            {
                case "InsUpdate":
                    // Each row of the changeRows table gets its own model and its own TWBusinRule
                    // call.
                    dtUpdate = JSONHelper.JsonToDataTable(DR["changeRows"].ToString());
                    foreach (DataRow dr1 in dtUpdate.Rows)
                    {
                        try
                        {
                            DBComTables.Common.TbCommonFlowType TbCommon_FlowType1 = new DBComTables.Common.TbCommonFlowType();
                            TbCommon_FlowType1 = BaseModel<DBComTables.Common.TbCommonFlowType>.ToModel(dr1);
                            // A non-empty TypeCode means the row already exists and is updated; a
                            // blank one is inserted as new.
                            if (TbCommon_FlowType1.TypeCode.AsString() != "")
                            {
                                new TWBusinRule(Bp.LoginSQLConnStr).Common_FlowType_Base_Update(ref TbCommon_FlowType1);
                            }
                            else
                            {
                                new TWBusinRule(Bp.LoginSQLConnStr).Common_FlowType_Base_Insert(ref TbCommon_FlowType1);
                            }
                            strReturn = "true";
                        }
                        catch
                        {
                            strReturn = "false";
                            // Processing stops at the first failing row with "false", without
                            // undoing rows already written here; an empty batch returns an empty
                            // string.
                            break;
                        }
                    }
                    break;
                case "add":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_FlowType_Base_Insert(ref objDBModel);
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_FlowType_Base_Update(ref objDBModel);
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }

                    break;
                case "delete":
                    //获取相关的值

                    try
                    {
                        // The TypeCode text is passed as read, and is empty when the column is
                        // absent.
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_FlowType_Base_Delete(strTypeCode);
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }
                    break;
                case "search":
                    //查询类型格式处理
                    string AreaCode = Bp.LoginOrganCode;
                    if (AreaCode == "")
                    {
                        AreaCode = TypeRule.TWSysNodeCode.BlocCode;
                    }
                    //进行查询，内部自动判断Json的page和rows是否是null，并自动进行对应赋值
                    string TbName = "Tb_Common_FlowType";   //表格、视图名
                    // FilterStr is never appended to here, so all types are returned, with
                    // TypeCode passed as order and key column.
                    objDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out intRows, out intPage, FilterStr.ToString(), Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "TypeCode", 0, TbName, "TypeCode");

                    //返回查询结果集
                    strReturn = JSONHelper.ToEasyUiGrid(objDS);
                    break;
            }
            return strReturn;
        }
    }
}
