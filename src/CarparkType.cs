/*
 * Handles parking space type records for one OpType request. It reads ParkingTypeID, TypeName and
 * TypeMemo from the first DataTable row into a TbHSPRParkingSpaces stamped with Bp.LoginCommID.
 * search builds a SQL fragment and returns the matching rows as JSON. add, update and delete call
 * TWBusinRule on Bp.LoginSQLConnStr and return the text true or false, and any other OpType
 * returns an empty string.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using DBComTables;
using DBComTables.SYS;
using DBComTables.HSPR;
using DBComTables.KernelDev;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 车位类型
    /// </summary>
    public class CarparkType : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string Str = "";
            DataRow _AttributeRow = Data.Rows[0];
            System.Text.StringBuilder _SQLWhere = new System.Text.StringBuilder();

            #region 基础数据属性
            string _ParkingTypeID = "";
            string _TypeName = "";
            string _TypeMemo = "";

            // These reads check only that the column exists; a DBNull cell still becomes an empty
            // string through ToString.
            if (Data.Columns.Contains("ParkingTypeID")) { _ParkingTypeID = _AttributeRow["ParkingTypeID"].ToString(); }
            if (Data.Columns.Contains("TypeName")) { _TypeName = _AttributeRow["TypeName"].ToString(); }
            if (Data.Columns.Contains("TypeMemo")) { _TypeMemo = _AttributeRow["TypeMemo"].ToString(); }
            #endregion
            TbHSPRParkingSpaces Info = new TbHSPRParkingSpaces();
            Info.ParkingTypeID = AppGlobal.StrToLong(_ParkingTypeID);
            Info.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            Info.TypeName = _TypeName;
            Info.TypeMemo = _TypeMemo;

            switch (OpType)
            {
                #region 查询
                case "search":
                    DataTable dt;
                    // search is limited to Bp.LoginCommID and to rows whose IsDelete is 0 or NULL,
                    // so rows flagged as deleted stay hidden.
                    _SQLWhere.Append("  and CommID = "+Bp.LoginCommID+" and isnull(IsDelete,0) = 0 ");
                    if (_TypeName.Trim() != "")
                    {
                        // After trimming and AppGlobal.ChkStr, the text is wrapped as like '%…%',
                        // so any type name containing it matches.
                        _SQLWhere.Append(" And TypeName like '%" + AppGlobal.ChkStr(_TypeName.ToString().Trim()) + "%'");

                    }
                    Info.SQLEx = _SQLWhere.ToString();
                    dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingSpaces_Filter(ref Info);
                    Str = JSONHelper.DataTableToEasyUiJson(dt);
                    break;
                #endregion
                #region 添加
                case "add":
                    try
                    {
                        // Info goes by ref to the insert; any exception is caught and reported
                        // only as false.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingSpaces_Insert(ref Info);
                        Str = "true";
                    }
                    catch
                    {
                        Str = "false";
                    }
                    break;
                #endregion
                #region 修改
                case "update":
                    try
                    {

                        // Update sends the whole Info, including the ParkingTypeID read from the
                        // row.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingSpaces_Update(ref Info);
                        Str = "true";
                    }
                    catch
                    {
                        Str = "false";
                    }
                    break;
                #endregion
                #region 删除
                case "delete":
                    try
                    {
                        // Delete uses only ParkingTypeID, converted by AppGlobal.StrToLong;
                        // TypeName and TypeMemo play no part.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingSpaces_Delete(AppGlobal.StrToLong(_ParkingTypeID));
                        Str = "true";
                    }
                    catch
                    {
                        Str = "false";
                    }
                    break;
                    #endregion


            }

            return Str;


        }
    }
}
