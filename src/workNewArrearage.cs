/*
 * Runs a job that asks a report web service to build an arrearage notice for each row of the first
 * table in myDataSet, and reports progress through the public State, Percent and ErrMsg fields.
 * The caller sets the connection strings, IDs and print settings, then calls dowork. For each row
 * it sends the customer, and the room unless iCreat is 2, to ALLSetArrearageRepName. State ends at
 * 2 on success or 3 on failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using DBUtility;
using KernelDev;
using Common;
using System.Windows.Forms;
using TWTools;


using DBComTables.Finance;
using DBUtility.Table;
using ICSharpCode.SharpZipLib.Zip;
using BusinessRule;


namespace Libraries
{
    public class workNewArrearage
    {
        public System.DateTime StartTime;
        public System.DateTime FinishTime;
        public System.DateTime ErrorTime;

        public string SQLConnStr_Base;
        public string SQLConnStr_Main;
        public int iCommID;
        public int iCorpID;

        public string dFeesStateDate;

        public int iStartNum;
        public string PrintContent;
        public int iPagerHeight;
        public int iPagerWidth;
        public string PagerType;
        public string InscribeName;


        public System.Data.DataSet myDataSet; 
        public int DataCount;


        public string strCostIDs;


        public int iLiveType;
        public int iIsProperty;

            //1:生成单个客户的催款单，2生成一批客户的催款单
        public int iCreat;
        public string CorpName;
        public string CommName;

        

        public string strImage;

        public string UserCode;

        public int LoginRegMode;
        public string LoginReportWebServiceUrl;


        /// <summary>
        /// Only dowork changes this value: 2 means every row was sent, and 3 means an exception
        /// stopped the loop.
        /// </summary>
        public int State = 0;
        public int Percent = 0;
        public string ErrMsg;
        public bool Result = false;
        public string ReqPath;

        public void dowork()
        {
            try
            {
                int billSum = 0;

                // A start number of 0 becomes 1. It then grows by one per row, so it ends at 4
                // after 3 rows, but it is never sent to the service.
                if (iStartNum == 0)
                {
                    iStartNum = 1;
                }

                
                string strLoginCommName = AppGlobal.GetCommName(iCommID, SQLConnStr_Base).ToString();
                int billSumAll = myDataSet.Tables[0].Rows.Count;

                decimal iPercentAll = Convert.ToDecimal(billSumAll);
                foreach (DataRow row in myDataSet.Tables[0].Rows)
                {
                    long custid = AppGlobal.StrToLong(row["CustID"].ToString());
                    long iRoomID = 0;
                    // When iCreat is 2, RoomID is not read and "0" is sent instead, so a batch
                    // table does not need that column.
                    if (iCreat != 2)
                    {
                        iRoomID = AppGlobal.StrToLong(row["RoomID"].ToString());
                    }
                    iStartNum = iStartNum + 1;

                
                    ReceiveService ReceiveServiceWork = new ReceiveService();
                    // Each row gets its own service proxy, pointed at LoginReportWebServiceUrl.
                    ReceiveServiceWork.Url = LoginReportWebServiceUrl;

                    ReceiveServiceWork.ALLSetArrearageRepName(iCreat, SQLConnStr_Main, custid.ToString(), iRoomID.ToString(), iCommID.ToString(),
                        iCorpID.ToString(), dFeesStateDate, PrintContent, iIsProperty.ToString(),
                        strCostIDs, CorpName, CommName, UserCode, strImage, InscribeName);

                    billSum = billSum + 1;

                    // With 3 rows, Percent reads 33, 67 and then 100. An empty table skips the
                    // loop, so the division by zero never runs.
                    Percent = Convert.ToInt32(((decimal)(billSum) / iPercentAll) * 100);

                }

                State = 2;
            }
            catch (Exception ex)
            {
                AppGlobal.LogError(ex, ReqPath);
                this.ErrMsg = ex.Message;
                this.ErrorTime = System.DateTime.Now;
                this.Percent = 0;
                this.State = 3;
            }
            finally
            {
                this.FinishTime = System.DateTime.Now;
                // Percent is reset to 0 even after success, so a poller should watch State to see
                // that the job has finished.
                this.Percent = 0;
            }
        }


    }
}
