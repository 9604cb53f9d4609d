/*
 * Manages the corporate cost-item tree through TWBusinRule. Deletion is allowed only when a usage
 * check permits it, and the list is returned as EasyUI tree JSON of all nodes. Save packs the
 * delinquency month and day into one number, then either updates the item or inserts it after a
 * check for linked charge standards. Refusals return "false:" followed by a message, and successes
 * return "true".
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using BusinessRule;
using DBComTables.Charges;

namespace Libraries
{
    public class CostItem : PubInfo
    {
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">操作参数</param>
        /// <returns>操作结果</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string strJson = "";
            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow Row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();

            switch (OpType)
            {
                case "Del":
                    strJson = Del(Data);
                    break;
                case "List":
                    strJson = List(Data);
                    break;
                case "Save":
                    strJson = Save(Data);
                    break;
                default: break;
            }
            return strJson;
        }


        private string Del(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            long CorpCostID = AppGlobal.StrToLong(Row["CorpCostID"].ToString());

            // A CheckUse result of true permits the delete; false returns a "false:" message
            // instead.
            bool flag = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpCostItem_CheckUse(CorpCostID);
            if (flag == true)
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpCostItem_Base_Delete(CorpCostID);
            }
            else
            {
                return "false:当前收费项目禁止删除";
            }
            return "true";
        }


        private BasePage Bp = new BasePage();       //取登录信息
        
        
        /// <summary>
        /// 获取列表信息
        /// </summary>
        /// <param name="Data">EasyUI查询参数</param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            DataTable dtList = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpCostItem_GetAllNodes();
            EasyUiTree nEu = new EasyUiTree();
            // CostCode identifies each node, CostName is its text and PrentCostCode links it to
            // its parent. The last argument lists the extra columns carried on every node.
            string strList = nEu.GetTreeJsonByTable(dtList, "CostCode", "CostName", "PrentCostCode", "", "CorpCostID,CostCode,SysCostSign,RoundingNum,IsTreeRoot,PrentCostCode,spmc,spsm,ggxh,dw,sl");
            return strList;
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Data">EasyUI保存参数</param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            TbHSPRCorpCostItem Model = new TbHSPRCorpCostItem();


            Model = BaseModel<TbHSPRCorpCostItem>.ToModel(Row);

            int delinMonth = AppGlobal.StrToInt(Row["DelinMonth"].ToString());
            int delinDay = AppGlobal.StrToInt(Row["DelinDay"].ToString());
            // Month and day are packed as month*100+day, so month 3 and day 15 are stored as 315.
            Model.DelinDay = delinMonth * 100 + delinDay;

            // Only "edit" updates; any other OpType takes the insert path with its checks below.
            if (Row["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpCostItem_Base_Update(ref Model);
            }
            else
            {
                //判断是否已关联标准
                TbHSPRCorpCostStandard Entity = new TbHSPRCorpCostStandard();
                // Looks for undeleted charge standards tied to this CorpCostID, treating a NULL
                // IsDelete as 0; any match blocks the insert.
                Entity.SQLEx = " AND CorpCostID="+Model.CorpCostID.ToString()+" AND ISNULL(IsDelete,0)=0";
                DataTable dt= new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpCostStandard_Base_Filter(ref Entity);
                if (dt.Rows.Count > 0)
                {
                    return "false:当前收费项目已设有收费标准";
                }

                // When ChkRoot is "0" and CostCode has at least four characters, the last four are
                // dropped, so "00010002" becomes "0001".
                if (Row["ChkRoot"].ToString() == "0")
                {
                    if (Model.CostCode != "" && Model.CostCode != null && Model.CostCode.Length >= 4)
                    {
                        //根节点则去掉末尾四位代码
                        Model.CostCode = Model.CostCode.Substring(0, Model.CostCode.Length - 4);
                    }
                }
                
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpCostItem_Base_Insert(ref Model);
            }
            return "true";
        }
    }
}
