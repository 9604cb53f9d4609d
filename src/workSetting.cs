/*
 * Runs a batch job that writes one billing standard setting per qualifying customer row of a
 * dataset, then refreshes the community's meter standards. The caller fills the public fields
 * (connection string, community, standard options and dataset) before calling dowork. State,
 * Percent, ErrMsg and the times can then be read to follow the job; State becomes 2 on success and
 * 3 on failure.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using BusinessRule;
using DBComTables.Charges;

namespace Libraries
{
    [Serializable]
    public class workSetting
    {
        public DateTime StartTime;
        public DateTime FinishTime;
        public DateTime ErrorTime;
        public string SQLConnStr;
        public int State = 0;
        public int Percent = 0;
        public int iCommID;
        public Int64 iStanID;
        public int iChargeCycle;
        public string strMeterSign;
        public int iIsInherit;
        public int iPayType;
        public DataSet myDataSet;
        public int DataCount;
        public bool Result = false;

        public string ErrMsg;

        public string ReqPath;

        public void dowork()
        {
            try
            {
                int iLoop = 0;//循环次数
                Int64 iCustID = 0;
                Int64 iRoomID = 0;
                Int64 iHandID = 0;
                int iRowsCount = myDataSet.Tables[0].Rows.Count;
                decimal iCount = Convert.ToDecimal(iRowsCount);


                //实例化计费标准设置实体
                TbHSPRCostStanSetting CostStanSettingInfo = new TbHSPRCostStanSetting();
                // One entity is reused for every row: only CustID, RoomID and HandID change per
                // insert, and IID stays 0.
                CostStanSettingInfo.IID = 0;
                CostStanSettingInfo.CommID = iCommID;
                CostStanSettingInfo.StanID = iStanID;
                CostStanSettingInfo.IsInherit = iIsInherit;
                CostStanSettingInfo.ChargeCycle = iChargeCycle;
                CostStanSettingInfo.MeterSign = strMeterSign;
                CostStanSettingInfo.PayType = iPayType;
                foreach (DataRow row in myDataSet.Tables[0].Rows)
                {
                    iLoop++;
                    iCustID = AppGlobal.StrToLong(row["CustID"].ToString());
                    iRoomID = AppGlobal.StrToLong(row["RoomID"].ToString());
                    iHandID = AppGlobal.StrToLong(row["HandID"].ToString());
                    // A row is inserted only when it has a customer and at least one of a room or
                    // a hand ID.
                    if ((iRoomID != 0 && iCustID != 0) || (iHandID != 0 && iCustID != 0))
                    {
                        CostStanSettingInfo.CustID = iCustID;
                        CostStanSettingInfo.RoomID = iRoomID;
                        CostStanSettingInfo.HandID = iHandID;
                        new TWBusinRule(SQLConnStr).HSPR_CostStanSetting_Base_Insert(ref CostStanSettingInfo);
                    }
                    // Progress uses decimal division; for example, row 3 of 8 gives 37.5, which
                    // Convert.ToInt32 rounds to 38. An empty table never reaches this line, so an
                    // iCount of 0 causes no division.
                    Percent = Convert.ToInt32(iLoop / iCount * 100);
                }
                //更新房产表的计费标准字段
                TWBusinRule busRule_Charge = new TWBusinRule(SQLConnStr);
                // Runs once after all rows, for the whole community.
                busRule_Charge.HSPR_CustomerMeter_StanUpdate(iCommID, 0);
                State = 2;
            }
            catch (Exception e)
            {
                AppGlobal.LogError(e, ReqPath);

                ErrMsg = e.Message;
                ErrorTime = DateTime.Now;
                Percent = 0;
                State = 3;
            }
            finally
            {
                // Percent is reset to 0 on both paths, so a finished job always reads 0 and only
                // State tells success from failure.
                FinishTime = DateTime.Now;
                Percent = 0;
            }
        }
    }
}
