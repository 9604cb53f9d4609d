/*
 * Handles add, update, delete and search requests for Tb_HSPR_Parking_Car_DatePeriod records,
 * taking every input from the first row of the passed DataTable. CarID, ParkID and Id are read
 * once up front, and each operation uses whichever of them it needs. Add, update and delete call
 * the business layer on the logged-in user's connection string and report "true" or "false".
 * Search builds a WHERE fragment and returns grid JSON.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Libraries;
using BLL.HSPR;
using Model.HSPR;
using Newtonsoft.Json;
namespace Libraries
{
    public class ParkingCarDatePeriod : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            // Stays empty when OpType matches no case, so an unknown operation returns "".
            string opResult = "";
            // Data must hold at least one row, since an empty table throws here, and only this
            // first row is read.
            DataRow dr = Data.Rows[0];
            StringBuilder strWhere = new StringBuilder();
            DataSet dsUserInfo = new DataSet();

            Model.HSPR.Tb_HSPR_Parking_Car_DatePeriod m = new Model.HSPR.Tb_HSPR_Parking_Car_DatePeriod();
            int count, totalpage;
            string carid = "", usercode = Libraries.Bp.LoginUserCode, parkid = "",id = "";
            // A missing column leaves the value as an empty string, and a DBNull value also
            // becomes "" through ToString.
            if (Data.Columns.Contains("CarID") && dr["CarID"] != null)
            {
                carid = dr["CarID"].ToString();
            }
            if (Data.Columns.Contains("ParkID") && dr["ParkID"] != null)
            {
                parkid = dr["ParkID"].ToString();
            }
            if (Data.Columns.Contains("Id") && dr["Id"] != null)
            {
                id = dr["Id"].ToString();
            }
            switch (OpType)
            {
                case "add":
                    // A new GUID string becomes the record's key, and the logged-in user and
                    // current local time are stamped as its creator.
                    m.Id = Guid.NewGuid().ToString();
                    m.CarID = carid;
                    // This parse runs before the try, so an empty or non-numeric ParkID throws out
                    // of Operate instead of giving "false".
                    m.ParkID = Int64.Parse(parkid);
                    m.InsertUserCode = usercode;
                    m.InsertDateTime = System.DateTime.Now;
                    try
                    {
                        new Bll_Tb_HSPR_Parking_Car_DatePeriod(Libraries.Bp.LoginSQLConnStr).Add(m);
                        opResult = "true";
                    }
                    catch (Exception)
                    {
                        opResult = "false";
                    }
                    break;
                case "update":/*修改*/
                    // The record is looked up by Id, and only CarID and ParkID are
                    // overwritten before saving.
                    m = new Bll_Tb_HSPR_Parking_Car_DatePeriod(Libraries.Bp.LoginSQLConnStr).GetModel(id);
                    m.CarID = carid;
                    // As with add, a bad ParkID throws here rather than returning "false".
                    m.ParkID = Int64.Parse(parkid);
                    try
                    {
                        new Bll_Tb_HSPR_Parking_Car_DatePeriod(Libraries.Bp.LoginSQLConnStr).Update(m);
                        opResult="true";
                    }
                    catch (Exception)
                    {
                        opResult="false";
                    }
                    break;
                case "delete":/*软删除*/
                    // Without an Id nothing is deleted, and the result is "false".
                    if (!string.IsNullOrEmpty(id))
                    {
                        m.DeleteUserCode = usercode;
                        try
                        {
                            new Bll_Tb_HSPR_Parking_Car_DatePeriod(Libraries.Bp.LoginSQLConnStr).Delete(id,usercode);
                            opResult="true";
                        }
                        catch (Exception)
                        {
                            opResult="false";
                        }
                    }
                    else
                    {
                        opResult="false";
                    }
                    break;
                case "search"://查询
                    long parkIdValue;
                    // If ParkID is missing or not a number, the value stays 0, so the filter
                    // becomes "ParkID = 0" and only digits are put into the SQL text.
                    long.TryParse(parkid, out parkIdValue);
                    strWhere.Append("  and ParkID = " + parkIdValue + " ");
                    strWhere.Append("  and [Status] != 1 ");
                    string proc = "view_HSPR_ParkingCarDatePeriod_Filter";
                    // The page and rows columns must be present and numeric; for example, page 2
                    // with rows 20 asks the view for the second block of 20 records ordered by Id.
                    dsUserInfo = BaseGetData.GetList(Bp.LoginSQLConnStr, out count, out totalpage, strWhere.ToString(),
                        Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "Id", 1, proc, "Id");
                    opResult = JSONHelper.ToEasyUiGrid(dsUserInfo);
                    break;
            }
            return opResult;
        }
    }
}
