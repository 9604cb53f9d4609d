/*
 * Manages value-added-tax deduction rows for each community and cost item through
 * Bll_Tb_HSPR_IncrementDuty. Operate dispatches List, Add, Update and Delete, and each of them
 * reads the first row of the incoming table. Add, Update and Delete take their records from a JSON
 * array in that row's AllData column, which JSONHelper.JsonToDataTable turns into a DataTable. Add
 * repeats every valid JSON row for every selected community, so it writes rows times communities
 * records. The changing handlers answer with a "true|" or "false|" prefix followed by a message,
 * and List returns EasyUI grid JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Common;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using HM.DBUtility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HM.BLL.HSPR;
using HM.Model.HSPR;

namespace Libraries
{
    /// <summary>
    /// IncrementDuty 的摘要说明
    /// </summary>
    public class IncrementDuty : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string ret = "";

            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();

            DataRow dr = Data.Rows[0];
            StringBuilder sb = new StringBuilder();

            switch (OpType)
            {
                case "List":  //查询列表
                    ret = List(Data);
                    break;
                case "Add":  //增加
                    ret = Add(Data);
                    break;
                case "Update":  //保存
                    ret = Update(Data);
                    break;
                case "Delete": //删除
                    ret = Delete(Data);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// 清单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string WhereSql = " and IsDelete = 0";
            string result = "";
            if (Data.Columns.Contains("CommIDs"))
            {
                if (dr["CommIDs"].ToString() != "")
                {
                    // The whole CommIDs text is compared to CommID as one value, with single
                    // quotes doubled.
                    WhereSql += " and CommID = '" + dr["CommIDs"].ToString().Replace("'", "''") + "'";
                }
            }
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                if (dr["CorpCostIDs"].ToString() != "")
                {
                    // A comma-separated list becomes a quoted IN list; for 12,15 the condition
                    // reads CorpCostID in('12','15').
                    WhereSql += " and CorpCostID in('" + dr["CorpCostIDs"].ToString().Replace("'", "''").Replace(",", "','") + "')";
                }
            }
            int PageCount;
            int RecordCount;
           
             //读取增值税；
             string viewTableName = "View_HSPR_IncrementDuty_Filter";

             // page and rows are parsed with AppGlobal.StrToInt, and the page is ordered by CommID
             // then CorpCostID.
             DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RecordCount, WhereSql.ToString(), AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString()), "CommID,CorpCostID", 0, viewTableName, "IncrementDutyID");

            result = JSONHelper.ToEasyUiGrid(ds);
            return result;
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Add(DataTable Data)
        {
            try
            {
                DataRow dr = Data.Rows[0];
                string CommID = "";
                // With an empty CommIDs value, Split on the empty string yields one empty entry,
                // so the community loop below still runs once with an empty id.
                if (dr["CommIDs"].ToString() != "")
                {
                    CommID = dr["CommIDs"].ToString(); //获取确定按钮时，绑定到该用户的所有小区;
                }

                DataTable dt = JSONHelper.JsonToDataTable(dr["AllData"].ToString()); //获取改行的数据
                string[] CommIDs = CommID.Split(',');

                foreach (string _commID in CommIDs)
                {
                     //从弹出的小区多选框，获取到的小区循环批量增减增值税抵扣额；
                    //如果获取的数据大于0；
                    if (dt.Rows.Count > 0)
                    {
 
                        //循环从界面获取的值；
                        foreach(DataRow adr in dt.Rows)
                        {
                            // A row is saved only when it has a PrentCostCode, a spmc value and an
                            // sl greater than zero; any other row is skipped without a message.
                            if(adr["PrentCostCode"].ToString() !=""  && adr["spmc"].ToString() != ""&& AppGlobal.StrToDec(adr["sl"].ToString()) > 0)
                            {

                                Tb_HSPR_IncrementDuty Model = new Tb_HSPR_IncrementDuty();
                                Bll_Tb_HSPR_IncrementDuty BLL = new Bll_Tb_HSPR_IncrementDuty();

                                // Each record gets a fresh GUID and the current time as StartDate;
                                // for example, two valid rows and communities 3,5 give four
                                // records.
                                Model.CommID = (int?)AppGlobal.StrToInt(_commID);
                                Model.CorpCostID = AppGlobal.StrToLong(adr["CorpCostID"].ToString());

                                Model.IncrementDutyID = Guid.NewGuid().ToString();
                                Model.StartDate = DateTime.Now;
                                Model.IsDelete = 0;
                                Model.spsm = adr["spsm"].ToString();
                                Model.spmc = adr["spmc"].ToString();
                                Model.ggxh = adr["ggxh"].ToString();
                                Model.dw = adr["dw"].ToString();
                                Model.sl = (decimal?)AppGlobal.StrToDec(adr["sl"].ToString());
                                BLL.Add(Model);
                            }       
                        }   
                    }
                }

                // Any exception stops the loops and returns the failure message, and nothing here
                // rolls back the Add calls that ran before it.
                return "true|保存成功";
               
               
            }
            catch (Exception ex)
            {
                return "false|保存失败";
            }
        }

        /// <summary>
        /// 保存、加载
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Update(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            DataTable dt = JSONHelper.JsonToDataTable(dr["AllData"].ToString()); //获取该行的数据；
            try
            {
                foreach (DataRow item in dt.Rows)
                {
                    DataRow Dr = item; //获取一条数据行
                    Tb_HSPR_IncrementDuty Model = new Tb_HSPR_IncrementDuty();
                    Bll_Tb_HSPR_IncrementDuty BLL = new Bll_Tb_HSPR_IncrementDuty();
                    // Each JSON row is mapped as a whole to the model by BaseModel.ToModel and
                    // passed to BLL.Update; the first exception ends the loop and returns the
                    // failure message.
                    Model = BaseModel<Tb_HSPR_IncrementDuty>.ToModel(Dr);
                    BLL.Update(Model);

                }
                return "true|更新成功";

            }
            catch
            {
                return "false|更新失败";
            }
        }

        // 删除
        private string Delete(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            DataTable dt = JSONHelper.JsonToDataTable(dr["AllData"].ToString());

            // An empty AllData array returns its own message and attempts no delete.
            if (dt.Rows.Count > 0)
            {
                try
                {
                    
                    foreach (DataRow item in dt.Rows)
                    {
                        string TaxRateID = "";
                        // An empty IncrementDutyID leaves TaxRateID empty, so Guid.Parse throws
                        // and the catch returns the failure message; rows deleted earlier in the
                        // loop are not restored here.
                        if (item["IncrementDutyID"].ToString() != "") { TaxRateID = item["IncrementDutyID"].ToString(); }
                        Bll_Tb_HSPR_IncrementDuty BLL = new Bll_Tb_HSPR_IncrementDuty();
                        BLL.Delete(Guid.Parse(TaxRateID));
                    }
                    return "true|删除成功";
                }
                catch
                {
                    return "false|删除失败";
                }
            }
            else
            {
                return "false|没有要删除的数据!";
            }

        }
    }
}
