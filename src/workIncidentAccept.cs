/*
 * Saves one incident acceptance from public fields the caller sets, then records the outcome in
 * State, Percent, ErrMsg and the time fields. dowork inserts or updates the incident and then its
 * emergency degree, and replaces its linked object list. For class 2 incidents it also writes
 * dispatch details and rebuilds the handler rows for each incident type. Errors are logged and
 * stored rather than thrown, so callers must check State and ErrMsg after the call.
 */
using System;
using System.Data;
using DBComTables.HSPR;
using BusinessRule;

namespace Libraries
{
    public class workIncidentAccept
    {
        /// <summary>
        /// dowork sets 2 on success and 3 on failure; it never sets 1 itself.
        /// </summary>
        public int State = 0;//1开始，2成功，3未成功
        public int Percent = 0;
        public DateTime StartTime;
        public DateTime FinishTime;
        public DateTime ErrorTime;
        public bool Result = false;
        /// <summary>
        /// Every TWBusinRule and query in dowork uses this connection string, so it must be set
        /// before the call.
        /// </summary>
        public string SQLConnStr;
        /// <summary>
        /// Serves as input for updates. On insert, dowork replaces it with the ID the insert
        /// returns, and the object and dispatch steps then use that ID.
        /// </summary>
        public long iIncidentID;
        public int iCommID;
        /// <summary>
        /// A comma-separated list of incident type IDs; in class 2 each non-empty entry is resolved
        /// separately.
        /// </summary>
        public string strTypeID;
        public string strIncidentNum;
        public string strIncidentPlace;
        public long iCustID;
        public long iRoomID;
        public long iRegionalID;
        public string strIncidentMan;
        public string strIncidentDate;
        public string strIncidentMode;
        public int iDealLimit;
        public int iDispLimit;
        public int iReplyLimit;
        public string strIncidentContent;
        public string strReserveDate;
        public int iReserveLimit;
        public string strPhone;
        public string strAdmiMan;
        /// <summary>
        /// Compared to "insert" after ToLower, and any other value means update. A null value
        /// throws, which leaves State at 3.
        /// </summary>
        public string strOPType;
        public int iDispType;
        public string strDispMan;
        public string strDispDate;
        public string strDealMan;
        public string strCoordinateNum;
        public int iClassID;
        public long iDeviceID;
        public string ErrMsg;
        public string ReqPath;
        /// <summary>
        /// When true, each comma-separated ID in ObjectIDList is linked to the incident. When
        /// false, existing links are only removed.
        /// </summary>
        public bool IsObjectCheck;
        public string ObjectIDList;
        public string ObjectNameList;
        public long LocationID;
        public string IncidentImgs;
        public string TaskEqId;
        public string EmergencyDegree;
        public string iIncidentSource;
        public string strduty;
        public int IsTouSu;
        /// <summary>
        /// One user code or a comma-separated list. In class 2, a handler row is added for a code
        /// only if that user holds a processing post for a matching type in the community.
        /// </summary>
        public string strUserCodes = "";
        public void dowork()
        {
            try
            {
                // One unit of work, so i rises from 0 to 1 and total stays 1 for the percentage at
                // the end.
                int i = 0;
                int j = 1;
                decimal total = Convert.ToDecimal(j);
                // All incident fields are copied into one record, used for the insert or update
                // and then for the emergency-degree update.
                TbHSPRIncidentAccept m_Incident = new TbHSPRIncidentAccept();
                m_Incident.IncidentID = iIncidentID;
                m_Incident.CommID = iCommID;
                m_Incident.TypeID = strTypeID;
                m_Incident.IncidentNum = strIncidentNum;
                m_Incident.IncidentPlace = strIncidentPlace;
                m_Incident.CustID = iCustID;
                m_Incident.RoomID = iRoomID;
                m_Incident.RegionalID = iRegionalID;
                m_Incident.IncidentMan = strIncidentMan;
                m_Incident.IncidentDate = strIncidentDate;
                m_Incident.IncidentMode = strIncidentMode;
                m_Incident.DealLimit = iDealLimit;
                m_Incident.ReplyLimit = iReplyLimit;
                m_Incident.DispLimit = iDispLimit;
                m_Incident.IncidentContent = strIncidentContent;
                m_Incident.ReserveDate = strReserveDate;
                m_Incident.ReserveLimit = iReserveLimit;
                m_Incident.Phone = strPhone;
                m_Incident.AdmiMan = strAdmiMan;
                m_Incident.DeviceID = iDeviceID;
                m_Incident.LocationID = LocationID;
                m_Incident.IncidentImgs = IncidentImgs;
                m_Incident.DrClass = iClassID;
                m_Incident.IncidentSource = iIncidentSource;
                m_Incident.Duty = strduty;
                m_Incident.IsTouSu = IsTouSu;
                m_Incident.TaskEqId = TaskEqId;
                m_Incident.EmergencyDegree = AppGlobal.StrToInt(EmergencyDegree);
                if (strOPType.ToLower() == "insert")
                {
                    // The returned ID overwrites iIncidentID, so the object links and dispatch
                    // rows below refer to the new incident.
                    iIncidentID = new TWBusinRule(SQLConnStr).HSPR_IncidentAccept_Insert(ref m_Incident);
                    if (!string.IsNullOrEmpty(TaskEqId))
                    {
                        // The equipment-task update runs only on insert, and only when TaskEqId is
                        // non-empty.
                        new TWBusinRule(SQLConnStr).HSPR_IncidentAccept_EqUpdate(ref m_Incident);
                    }
                }
                else
                {
                    new TWBusinRule(SQLConnStr).HSPR_IncidentAccept_Update(ref m_Incident);
                }
                // This runs after both insert and update.
                new TWBusinRule(SQLConnStr).HSPR_IncidentAccept_UpdateEmergencyDegree(ref m_Incident);
                if (IsObjectCheck)
                {
                    TWBusinRule objBusinData = new TWBusinRule(SQLConnStr);
                    // Links are deleted and then reinserted, so the list replaces earlier links
                    // instead of adding to them.
                    objBusinData.HSPR_IncidentAcceptObject_DeleteALL(iIncidentID);
                    TbHSPRIncidentAcceptObject m_incidentobject = new TbHSPRIncidentAcceptObject();
                    string[] strObjectIDs = ObjectIDList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int m = 0; m < strObjectIDs.Length; m++)
                    {
                        // One object is reused for every insert, so IncidentAcceptObjectID is
                        // reset to 0 each pass and no value carries over from the previous call.
                        m_incidentobject.IncidentAcceptObjectID = 0;
                        m_incidentobject.IncidentID = iIncidentID;
                        m_incidentobject.CommID = iCommID;
                        m_incidentobject.ObjectID = AppGlobal.StrToLong(strObjectIDs[m]);
                        objBusinData.HSPR_IncidentAcceptObject_Insert(ref m_incidentobject);
                    }
                }
                else
                {
                    TWBusinRule objBusinData = new TWBusinRule(SQLConnStr);
                    objBusinData.HSPR_IncidentAcceptObject_DeleteALL(iIncidentID);
                }
                // Only class 2 incidents get dispatch details and rebuilt handler rows; other
                // classes finish after the object links.
                if (iClassID == 2)
                {
                    // A separate record carries only the dispatch fields passed to the
                    // assigned-update call.
                    TbHSPRIncidentAccept m_assigned = new TbHSPRIncidentAccept();
                    m_assigned.IncidentID = iIncidentID;
                    m_assigned.DispType = iDispType;
                    m_assigned.TypeID = strTypeID;
                    m_assigned.IncidentContent = strIncidentContent;
                    m_assigned.ReserveLimit = iReserveLimit;
                    m_assigned.DispMan = strDispMan;
                    m_assigned.DispDate = strDispDate;
                    m_assigned.DealMan = strDealMan;
                    m_assigned.CoordinateNum = strCoordinateNum;
                    new TWBusinRule(SQLConnStr).HSPR_IncidentAssigned_Update(ref m_assigned);
                    new TWBusinRule(SQLConnStr).HSPR_IncidentUpdateDispManUserCode(m_Incident.IncidentID, m_Incident.CommID, m_Incident.DispMan, strDispMan);
                    // Existing handler rows are deleted first, so after the loop they reflect only
                    // the current types and user codes.
                    new TWBusinRule(SQLConnStr).HSPR_IncidentAcceptDeal_Delete(m_Incident.CommID, m_Incident.IncidentID);
                    // Split keeps empty entries, which the check below skips. For example, "3,,5,"
                    // processes types 3 and 5.
                    string[] strTypeIDs = m_Incident.TypeID.Split(new char[] { ',' });
                    foreach (string strID in strTypeIDs)
                    {
                        if (strID != "")
                        {
                            // The type ID passes through StrToLong before entering the SQL text,
                            // so only its numeric value is embedded. The filter finds this
                            // community's rows for that type.
                            string strSql = "and CommID = " + iCommID;
                            strSql = strSql + " and TypeID  in( " + AppGlobal.StrToLong(strID) + " )";
                            TbHSPRIncidentType m_Type = new TbHSPRIncidentType();
                            m_Type.SQLEx = strSql;
                            DataTable dt = new TWBusinRule(SQLConnStr).HSPR_IncidentType_Filter(ref m_Type);
                            if (dt.Rows.Count > 0)
                            {
                                string strTypeIDsInCommID = "";
                                foreach (DataRow r in dt.Rows)
                                {
                                    // Each CorpTypeID is added with a leading comma, giving
                                    // ,'7','9'. The Substring below drops that first comma,
                                    // leaving '7','9' for the IN list.
                                    strTypeIDsInCommID = strTypeIDsInCommID + ",'" + r["CorpTypeID"].ToString().Replace("'", "''") + "'";
                                }

                                strTypeIDsInCommID = strTypeIDsInCommID.Substring(1, (strTypeIDsInCommID.Length - 1));
                                string strSQLEx = "";

                                // A comma means several users, each checked and inserted on its
                                // own. Otherwise the whole string is treated as one code, an empty
                                // string included.
                                if (strUserCodes.IndexOf(',') > -1)
                                {
                                    foreach (string strUserCode in strUserCodes.Split(new char[] { ',' }))
                                    {
                                        int TotalCount, TotalPages;
                                        strSQLEx = "select UserCode,UserName,RoleName from View_HSPR_IncidentTypeProcessPostUser";
                                        // The view keeps a user only if they hold a processing
                                        // post for one of the matched types in this community;
                                        // quotes in the user code are doubled.
                                        strSQLEx = strSQLEx + " where CommID = '" + iCommID.ToString() + "' and CorpTypeID in (" + strTypeIDsInCommID + ")";
                                        strSQLEx = strSQLEx + " and UserCode = '" + strUserCode.Replace("'", "''") + "' ";
                                        strSQLEx += " group by UserCode,UserName,RoleName";
                                        // Only whether any row comes back matters here; the counts
                                        // returned through out are not used.
                                        DataSet userSet = BaseGetData.GetDefinitionList(SQLConnStr, out TotalCount, out TotalPages, 1, 9999, "UserCode", 0, strSQLEx, "UserCode");
                                        if (userSet.Tables[0].Rows.Count > 0)
                                        {
                                            // Each qualifying user gets a handler row tied to this
                                            // incident and this type ID.
                                            new TWBusinRule(SQLConnStr).HSPR_IncidentAcceptDeal_Insert(m_Incident.CommID, m_Incident.IncidentID, AppGlobal.StrToLong(strID), strUserCode);
                                        }
                                    }
                                }
                                else
                                {
                                    int TotalCount, TotalPages;
                                    strSQLEx = "select UserCode,UserName,RoleName from View_HSPR_IncidentTypeProcessPostUser";
                                    strSQLEx = strSQLEx + " where CommID = '" + iCommID.ToString() + "' and CorpTypeID in (" + strTypeIDsInCommID + ")";
                                    strSQLEx = strSQLEx + " and UserCode = '" + strUserCodes.Replace("'", "''") + "' ";
                                    strSQLEx += " group by UserCode,UserName,RoleName";
                                    DataSet userSet = BaseGetData.GetDefinitionList(SQLConnStr, out TotalCount, out TotalPages, 1, 9999, "UserCode", 0, strSQLEx, "UserCode");
                                    if (userSet.Tables[0].Rows.Count > 0)
                                    {
                                        // In the single-code case, the whole strUserCodes value is
                                        // stored as the user code.
                                        new TWBusinRule(SQLConnStr).HSPR_IncidentAcceptDeal_Insert(m_Incident.CommID, m_Incident.IncidentID, AppGlobal.StrToLong(strID), strUserCodes);
                                    }
                                }
                            }
                        }
                    }
                }
                i = i + 1;
                // With one step, 1 / 1 * 100 gives 100.
                Percent = Convert.ToInt32(Convert.ToDecimal(i) / total * 100);
                State = 2;
            }
            catch (Exception ex)
            {
                // Any exception, such as a null ObjectIDList while IsObjectCheck is true, is
                // logged with ReqPath and recorded rather than rethrown. Writes already made are
                // not rolled back here.
                AppGlobal.LogError(ex, ReqPath);
                ErrMsg = ex.Message;
                ErrorTime = DateTime.Now;
                Percent = 0;
                State = 3;
            }
            finally
            {
                // FinishTime is stamped after both success and failure.
                FinishTime = DateTime.Now;
                Percent = 0;
            }
        }
    }
}
