/*
 * Two PubInfo handlers pick an action from an OpType string. Customer_Client reads filter values
 * from the first row of a request table and builds a WHERE fragment from them. It scopes that
 * fragment by the login's CommID or OrganCode, then asks BaseGetData.GetList for one page of a
 * filter view and returns the page as EasyUI grid JSON. CustomerSYLABEX builds an identity-card
 * payload from one row and encrypts it, together with a Unix timestamp, using a configured key and
 * IV. It posts the result as JSON to a configured base URL, logs the raw reply and returns the
 * reply's decrypted Package.
 */
using System;
using System.Linq;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using KernelDev;
namespace Libraries
{
    public class Customer_Client: PubInfo
    {
        #region 重写父类函数
        /// <summary>
        /// An OpType that matches no case returns an empty string. Data.Rows[0] is read before the
        /// switch, so an empty table throws IndexOutOfRangeException for every OpType, including
        /// unknown ones.
        /// </summary>
        public override String Operate(String OpType, DataTable Data)
        {
            // This sets a static connection string on every call, so any later
            // BusinessRule.DbHelperSQL use runs against Bp.LoginSQLConnStr. The searches below
            // pass that same string to GetList directly.
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr;
            string RStr = "";
            EasyUiTree ET = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            // Case labels are exact, case-sensitive matches, and there is no default branch.
            switch (OpType)
            {
                case "search":
                    RStr = search(Data); //客户搜索

                    break;
                case "housesearch":
                    RStr = housesearch(Data); //户主搜索

                    break;
                case "parksearch":
                    RStr = parksearch(Data); //车位搜索

                    break;
                case "metersearch":
                    RStr = metersearch(Data); //表址搜索

                    break;
                case "arrearsearch":
                    RStr = arrearsearch(Data); //欠费账单搜索

                    break;
                case "unreturnedsearch":
                    RStr = unreturnedsearch(Data); //待退款搜索

                    break;
                case "waivsearch":
                    RStr = waivsearch(Data);   //减免费用

                    break;
                case "precsearch":
                    RStr = precsearch(Data); //预存款搜索

                    break;
            }

            return RStr;
        }
        #endregion

        #region 函数定义
        
        //预存款搜索
        private string precsearch(DataTable Data)
        {
            // Searches View_HSPR_Prec_tmp_Filter with optional CustName, RoomSign, ParkSign and
            // CostName filters. A value is read only when its column exists, so a missing column
            // and an empty value both leave that filter out.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = AppGlobal.ChkStr(dr["CustName"].ToString());
            }
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = AppGlobal.ChkStr(dr["RoomSign"].ToString());
            }
            string ParkSign = "";
            if (Data.Columns.Contains("ParkSign"))
            {
                ParkSign = AppGlobal.ChkStr(dr["ParkSign"].ToString());
            }
            string CostName = "";
            if (Data.Columns.Contains("CostName"))
            {
                CostName = AppGlobal.ChkStr(dr["CostName"].ToString());
            }
            // Every fragment starts with " and ", so clauses can be appended in any order. IsSub=0
            // is always present, so the string is never empty when it reaches GetList.
            strWhere += " and IsSub=0";

            // Scope rule shared by all eight searches. A LoginCommID of "12" gives " and CommID
            // =12". If AppGlobal.StrToInt does not give a value above zero, a LoginOrganCode of
            // "0102" gives the prefix match OrganCode like '0102%', which also matches "010203".
            // An OrganCode of "01" or "" adds no scope clause.
            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = strWhere + " and CommID =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != "01" && Bp.LoginOrganCode != "")
                {
                    strWhere = strWhere + " and  OrganCode like '" + Bp.LoginOrganCode + "%'";
                }
            }

            // Text filters are substring matches: CustName "Li" becomes " and CustName like
            // '%Li%'". Each value is passed through AppGlobal.ChkStr before it is concatenated.
            if (CustName != "")
            {
                strWhere = strWhere + " and CustName like '%" + CustName + "%'";
            }
            if (RoomSign != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + RoomSign + "%'";
            }
            if (ParkSign != "")
            {
                strWhere = strWhere + " and LeaseCustName like '%" + ParkSign + "%'";
            }
            if (CostName != "")
            {
                strWhere = strWhere + " and CostName like '%" + CostName + "%'";
            }
            // The page and rows columns are read without a Contains check, so both must exist and
            // hold integers, or the lookup or Convert.ToInt32 throws. GetList also returns
            // recordCount and pageCount, which are not used here.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, "View_HSPR_Prec_tmp_Filter", "IID");
            // The returned DataSet becomes EasyUI grid JSON, and that string is what Operate
            // returns.
            string sqlStr = JSONHelper.ToEasyUiGrid(ds);
            return sqlStr;

        }
        //减免费用
        private string waivsearch(DataTable Data)
        {
            // Same steps as precsearch, against View_HSPR_Waiv_tmp_Filter, with only the CustName,
            // RoomSign and CostName filters.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = AppGlobal.ChkStr(dr["CustName"].ToString());
            }
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = AppGlobal.ChkStr(dr["RoomSign"].ToString());
            }
            string CostName = "";
            if (Data.Columns.Contains("CostName"))
            {
                CostName = AppGlobal.ChkStr(dr["CostName"].ToString());
            }
            // The IsSub and scope clauses come before the text filters, matching the order in
            // every other search.
            strWhere += " and IsSub=0";

            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = strWhere + " and CommID =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != "01" && Bp.LoginOrganCode != "")
                {
                    strWhere = strWhere + " and  OrganCode like '" + Bp.LoginOrganCode + "%'";
                }
            }

            if (CustName != "")
            {
                strWhere = strWhere + " and CustName like '%" + CustName + "%'";
            }
            if (RoomSign != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + RoomSign + "%'";
            }
            if (CostName != "")
            {
                strWhere = strWhere + " and CostName like '%" + CostName + "%'";
            }
            // Paging and the "IID" arguments are the same as in every search; only the view name
            // differs.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, "View_HSPR_Waiv_tmp_Filter", "IID");
            string sqlStr = JSONHelper.ToEasyUiGrid(ds);
            return sqlStr;

        }
        //待退款搜索
        private string unreturnedsearch(DataTable Data)
        {
            // Same steps against View_HSPR_Unreturned_tmp_Filter, adding RefundBillSNum as a
            // substring filter. A partial bill number such as "0045" matches any number that
            // contains it.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = AppGlobal.ChkStr(dr["CustName"].ToString());
            }
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = AppGlobal.ChkStr(dr["RoomSign"].ToString());
            }
            string RefundBillSNum = "";
            if (Data.Columns.Contains("RefundBillSNum"))
            {
                RefundBillSNum = AppGlobal.ChkStr(dr["RefundBillSNum"].ToString());
            }
            string CostName = "";
            if (Data.Columns.Contains("CostName"))
            {
                CostName = AppGlobal.ChkStr(dr["CostName"].ToString());
            }
            strWhere += " and IsSub=0";

            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = strWhere + " and CommID =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != "01" && Bp.LoginOrganCode != "")
                {
                    strWhere = strWhere + " and  OrganCode like '" + Bp.LoginOrganCode + "%'";
                }
            }

            if (CustName != "")
            {
                strWhere = strWhere + " and CustName like '%" + CustName + "%'";
            }
            if (RoomSign != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + RoomSign + "%'";
            }
            if (RefundBillSNum != "")
            {
                // RefundBillSNum uses LIKE with wildcards on both sides, so it matches partial
                // numbers rather than a single exact bill.
                strWhere = strWhere + " and RefundBillSNum like '%" + RefundBillSNum + "%'";
            }
            if (CostName != "")
            {
                strWhere = strWhere + " and CostName like '%" + CostName + "%'";
            }
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, "View_HSPR_Unreturned_tmp_Filter", "IID");
            string sqlStr = JSONHelper.ToEasyUiGrid(ds);
            return sqlStr;

        }
        //欠费账单查询
        private string arrearsearch(DataTable Data)
        {
            // Same steps against View_HSPR_Arrears_tmp_Filter, taking the same four optional
            // inputs as precsearch.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = AppGlobal.ChkStr(dr["CustName"].ToString()); 
            }          
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = AppGlobal.ChkStr(dr["RoomSign"].ToString());
            }
            string ParkSign = "";
            if (Data.Columns.Contains("ParkSign"))
            {
                ParkSign = AppGlobal.ChkStr(dr["ParkSign"].ToString());
            }
            string CostName = "";
            if (Data.Columns.Contains("CostName"))
            {
                CostName = AppGlobal.ChkStr(dr["CostName"].ToString());
            }
            strWhere += " and IsSub=0";

            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = strWhere + " and CommID =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != "01" && Bp.LoginOrganCode != "")
                {
                    strWhere = strWhere + " and  OrganCode like '" + Bp.LoginOrganCode + "%'";
                }
            }
            
            if (CustName != "")
            {
                strWhere = strWhere + " and CustName like '%" + CustName + "%'";
            }
            if (RoomSign != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + RoomSign + "%'";
            }
            if (ParkSign != "")
            {
                strWhere = strWhere + " and LeaseCustName like '%" + ParkSign +"%'";
            }
            if (CostName != "")
            {
                strWhere = strWhere + " and CostName like '%" + CostName + "%'";
            }
            // Only the view name distinguishes this query from precsearch; the WHERE fragment is
            // built identically.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, "View_HSPR_Arrears_tmp_Filter", "IID");
            string sqlStr = JSONHelper.ToEasyUiGrid(ds);
            return sqlStr;

        }
        //表址查询
        private string metersearch(DataTable Data)
        {
            // Searches View_HSPR_Meter_tmp_Filter by MeterType and RoomSign only; there is no
            // customer-name filter here.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            string MeterType = "";
            if (Data.Columns.Contains("MeterType"))
            {
                MeterType = AppGlobal.ChkStr(dr["MeterType"].ToString());
            }
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            { 
                RoomSign = AppGlobal.ChkStr(dr["RoomSign"].ToString());
            }
            strWhere += " and IsSub=0";

            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = strWhere + " and CommID =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != "01" && Bp.LoginOrganCode !="")
                {
                    strWhere = strWhere + " and  OrganCode like '" + Bp.LoginOrganCode + "%'";
                }
            }
            
            if (MeterType != "")
            {
                // MeterType is matched as a substring, not exactly, so a short value can match
                // several types.
                strWhere = strWhere + " and MeterType like '%" + MeterType + "%'";
            }
            if (RoomSign != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + RoomSign + "%'";
            }
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, "View_HSPR_Meter_tmp_Filter", "IID");
            string sqlStr = JSONHelper.ToEasyUiGrid(ds);
            return sqlStr;

        }
        //车位搜索
        private string parksearch(DataTable Data)
        {
            // Searches View_HSPR_Park_tmp_Filter by owner CustName and RoomSign, plus
            // LeaseCustName and LeaseRoomSign for the lease side. Any combination of the four may
            // be given.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = AppGlobal.ChkStr(dr["CustName"].ToString()); 
            }
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = AppGlobal.ChkStr(dr["RoomSign"].ToString());
            }
            string LeaseCustName = "";
            if (Data.Columns.Contains("LeaseCustName"))
            {
                LeaseCustName =AppGlobal.ChkStr( dr["LeaseCustName"].ToString());
            }
            string LeaseRoomSign = "";
            if (Data.Columns.Contains("LeaseRoomSign"))
            {
                LeaseRoomSign = AppGlobal.ChkStr(dr["LeaseRoomSign"].ToString()); 
            }
            strWhere += " and IsSub=0";

            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = strWhere + " and CommID =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != "01" && Bp.LoginOrganCode != "")
                {
                    strWhere = strWhere + " and  OrganCode like '" + Bp.LoginOrganCode + "%'";
                }
            }
            
            if (CustName != "")
            {
                strWhere = strWhere + " and CustName like '%" + CustName + "%'";
            }
            if (RoomSign != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + RoomSign + "%'";
            }
            if (LeaseCustName != "")
            {
                strWhere = strWhere + " and LeaseCustName like '%" + LeaseCustName + "%'";
            }
            if (LeaseRoomSign != "")
            {
                strWhere = strWhere + " and LeaseRoomSign like '%" + LeaseRoomSign + "%'";
            }
            // All four text filters are ANDed, so giving both owner and lease values narrows the
            // result to rows that satisfy every one of them.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, "View_HSPR_Park_tmp_Filter", "IID");
            string sqlStr = JSONHelper.ToEasyUiGrid(ds);
            return sqlStr;

        }
       //户主搜索
        private string housesearch(DataTable Data)
        {
            // Searches View_HSPR_Househole_tmp_Filter by CustName, PaperCode, HouseCustName and
            // MobilePhone. Each is optional and matched as a substring.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = AppGlobal.ChkStr(dr["CustName"].ToString()); 
            }          
            string PaperCode = "";
            if (Data.Columns.Contains("PaperCode"))
            {
                PaperCode = AppGlobal.ChkStr( dr["PaperCode"].ToString());
            }
            string HouseCustName = "";
            if (Data.Columns.Contains("HouseCustName"))
            {
                HouseCustName = AppGlobal.ChkStr(dr["HouseCustName"].ToString()); 
            }
            string MobilePhone = "";
            if (Data.Columns.Contains("MobilePhone"))
            {
                MobilePhone =AppGlobal.ChkStr( dr["MobilePhone"].ToString());
            }
            strWhere += " and IsSub=0";

            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = strWhere + " and CommID =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != "01" && Bp.LoginOrganCode != "")
                {
                    strWhere = strWhere + " and  OrganCode like '" + Bp.LoginOrganCode + "%'";
                }
            }

           
            if (CustName != "")
            {
                strWhere = strWhere + " and CustName like '%" + CustName + "%'";
            }
            if (PaperCode != "")
            {
                strWhere = strWhere + " and PaperCode like '%" + PaperCode + "%'";
            }
            if (HouseCustName != "")
            {
                strWhere = strWhere + " and HouseCustName like '%" + HouseCustName + "%'";
            }
            if (MobilePhone != "")
            {
                // A partial phone number works: "1234" matches any MobilePhone that contains those
                // four digits in a row.
                strWhere = strWhere + " and MobilePhone like '%" + MobilePhone + "%'";
            }
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, "View_HSPR_Househole_tmp_Filter", "IID");
            string sqlStr = JSONHelper.ToEasyUiGrid(ds);
            return sqlStr;
            
        }

        //客户搜索
        private string search(DataTable Data)
        {
            // Searches View_HSPR_Customter_Tmp_Filter by CustName and PaperCode. With neither
            // given, only the IsSub and scope clauses apply, so the page lists every row in scope.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = AppGlobal.ChkStr(dr["CustName"].ToString());
            }

            string PaperCode = "";
            if (Data.Columns.Contains("PaperCode"))
            {
                PaperCode = AppGlobal.ChkStr(dr["PaperCode"].ToString());
            }
           
            strWhere += " and IsSub=0";

            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = strWhere + " and CommID =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != "01" && Bp.LoginOrganCode != "")
                {
                    strWhere = strWhere + " and  OrganCode like '" + Bp.LoginOrganCode + "%'";
                }
            }

            if (CustName != "")
            {
                strWhere = strWhere + " and CustName like '%" + CustName + "%'";
            }
            if (PaperCode != "")
            {
                strWhere = strWhere + " and PaperCode like '%" + PaperCode + "%'";
            }
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, "View_HSPR_Customter_Tmp_Filter", "IID");
            string sqlStr = JSONHelper.ToEasyUiGrid(ds);
            return sqlStr;


        }

        #endregion
    }

    public class CustomerSYLABEX: PubInfo
    {
        #region 私有变量
        /// <summary>
        /// These field initializers run once per instance, when it is constructed. KEY and IV serve
        /// both to encrypt the request and to decrypt the reply, so they must match the remote side
        /// for both directions.
        /// </summary>
        private string CompanyID = AppKDev.AppWebSettings("SYLABEXCompanyID").ToString();
        private string ChannelID = AppKDev.AppWebSettings("SYLABEXChannelID").ToString();
        private string KEY = AppKDev.AppWebSettings("FHHKEY").ToString();
        private string IV = AppKDev.AppWebSettings("FHHIV").ToString();
        /// <summary>
        /// MURL is used as a plain prefix for the endpoint name, so it must already end with
        /// whatever separator that path needs.
        /// </summary>
        private string MURL = AppKDev.AppWebSettings("FHHMURL").ToString();
        #endregion
        public override String Operate(String OpType, DataTable Attribute)
        {
            string RStr = "";
            // With no rows, Data is null, and SendCardInfo then throws NullReferenceException on
            // its first column read.
            DataRow Data = Attribute.Rows.Count > 0 ? Attribute.Rows[0]:null ;
            switch (OpType)
            {
                case "SendCardInfo":
                    RStr = SendCardInfo(Data); //身份信息推送
                    break;
            }
            return RStr;
        }

        /// <summary>
        /// Returns whole seconds since the Unix epoch in UTC. Convert.ToInt64 rounds a double to
        /// the nearest integer, with halves going to even: 100.5 seconds gives 100 and 101.5 gives
        /// 102.
        /// </summary>
        public long GetTimeStamp()
        {
            long ret = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
            return ret;
        }

        private String SendCardInfo(DataRow row)
        {
            // The endpoint name is appended to MURL with nothing in between.
            string reqUrl = MURL + "TPI_SaveIdCardInfo";
            string photo = row["Photo"].ToString();
            // Each "/", "=" and "+" in Photo becomes a text token, so the receiver must reverse
            // these replacements. The tokens contain none of the three characters, so the order of
            // the replacements does not matter: "ab/c=" becomes "ab_slash_c_equal_".
            photo = photo.Replace("/", "_slash_");
            photo = photo.Replace("=", "_equal_");
            photo = photo.Replace("+", "_plus_");
            // The property names become the JSON keys of the package, and some differ from the
            // column names: Born is read from BirthDay. Effect joins two values with "-", so
            // EffectedDate "A" and ExpiredDate "B" give "A-B". Any missing column throws
            // ArgumentException.
            var data = new
            {
                CardNo = row["CardNo"].ToString(), // 证件号
                Name = row["Name"].ToString(),     //姓名
                Sex = row["Sex"].ToString(),       //性别
                Nation = row["Nation"].ToString(),    //民族
                Address = row["Address"].ToString(),  //地址
                Police = row["Police"].ToString(),        //签发机关
                Born = row["BirthDay"].ToString(),           //出生年月
                Effect = row["EffectedDate"].ToString() + "-" + row["ExpiredDate"].ToString(),           //证件有效起止日期
                Photo = photo  //头像图片
            };

            // 请求参数
            string Package = JsonConvert.SerializeObject(data);   //序列化为JSON字符
            // The envelope carries CompanyID and ChannelID in clear text. Both the JSON package
            // and the timestamp string go through EncryptDES with the same KEY and IV.
            var hashTable = new
            {
                CompanyID = CompanyID, // 渠道ID
                ChannelID = ChannelID,     //渠道码
                Package = Common.BGYDES3.EncryptDES(Package, KEY, IV),       //待加密Data数据(3DES加密)
                TimeStamp = Common.BGYDES3.EncryptDES(GetTimeStamp().ToString(), KEY, IV)    //时间戳(3DES加密)
            };

            // 请求实体类
            string par = JsonConvert.SerializeObject(hashTable);   // 将需要的参数序列化

            // 发送请求
            string jsonStr = Common.HttpUtil.HttpPost(reqUrl, par);
            // 回复结果
            var result = JsonConvert.DeserializeObject<BRATARENResult>(jsonStr);
            // The raw reply is logged before decryption, so it is recorded even when decryption
            // fails.
            Common.Logger logger = new Common.Logger();
            logger.WriteLog("合作平台身份信息推送", jsonStr);
            // Only the decrypted Package is returned; the caller receives it as-is, whatever the
            // Result code in the reply says. If the reply deserializes to null, this line throws
            // NullReferenceException.
            string rstStr = Common.BGYDES3.DecryptDES(result.Package, KEY, IV);
            return rstStr;
        }

        #region
        /// <summary>
        /// Json.NET fills this type from the reply, matching property names to JSON keys without
        /// regard to case. Keys with no matching property are ignored.
        /// </summary>
        class BRATARENResult
        {
            public string CompanyID { get; set; }       //渠道ID
            public string Result { get; set; }          //返回码
            public string Package { get; set; }         //返回值Data数据(3DES加密)
            public string RetMsg { get; set; }          //返回信息
            public string TimeStamp { get; set; }       //时间戳(3DES加密)
        }
        #endregion

    }
}
