/*
 * Dispatches incident-type requests by operation name: load one type with its assigned and
 * processing posts, delete a type, or save a type together with its post links. Every branch reads
 * only the first row of the passed table. Delete and save both finish by reloading every type node
 * and returning it as EasyUI tree JSON, so the client gets the whole refreshed tree; when either
 * fails it returns an empty string. Loading returns the type row as JSON, with its posts folded
 * into comma-joined role-name and role-code columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DBComTables.HSPR;
using DBComTables.Rpt;
using BusinessRule;
using DBComTables.Sys;
using System.Web;
using System.Runtime.Serialization.Json;

namespace Libraries
{
    public class IncidentType : PubInfo
    {

        /// <summary>
        /// 快速处理流程
        /// </summary>
        public static string 快速处理流程 = "快速处理流程";
        /// <summary>
        /// 标准处理流程
        /// </summary>
        public static string 标准处理流程 = "标准处理流程";
        /// <summary>
        /// 自检处理流程
        /// </summary>
        public static string 自检处理流程 = "自检处理流程";
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns> 
        public override string Operate(string OpType, DataTable Data)
        {
            string RetStr = string.Empty;
            // The first row is read before the switch and outside any try block, so an empty table
            // throws here even for an unrecognised operation name.
            DataRow row = Data.Rows[0];
            switch (OpType)
            {

                // Exceptions from GetIncidentType are not caught in this branch and propagate to
                // the caller.
                case "GetIncidentType":
                    RetStr = GetIncidentType(row);
                    break;
                case "Delete":
                    try
                    {

                        TWBusinRule objBusinData = new TWBusinRule(Bp.LoginSQLConnStr);
                        // The type ID is read from the CorpCostID column, the same column
                        // IncidentTypeEdit reads into CorpTypeID, so the client sends the type ID
                        // under that name for both operations.
                        objBusinData.HSPR_CorpIncidentType_Delete(AppGlobal.StrToLong(row["CorpCostID"].ToString()));
                        DataTable dt = objBusinData.HSPR_CorpIncidentType_GetAllNodes();
                        EasyUiTree tree = new EasyUiTree();
                        // The tree is built with the same column arguments that IncidentTypeEdit
                        // uses, so delete and save return the tree in one shape.
                        RetStr = tree.GetTreeJsonByTable(dt, "TypeCode", "TypeName", "PrentTypeCode", "", "TypeCode,CorpTypeID,IsTreeRoot");
                    }
                    catch (Exception e)
                    {
                        RetStr = e.Message;
                        // A failure in the delete or the reload yields an empty string, not the
                        // exception text.
                        RetStr = string.Empty;
                    }
                    break;
                case "Edit":
                    // Edit covers both insert and update; the row's EditState column chooses
                    // between them.
                    RetStr = IncidentTypeEdit(Data);

                    break;
                // Unknown operation names fall through and return an empty string.
                default :
                   break;
            }
            return RetStr;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IncidentTypeEdit(DataTable Data)
        {
            string RetStr = "true";
            DataRow row = Data.Rows[0];
            try
            {
                // Several source columns differ from the model properties they fill (CorpCostID to
                // CorpTypeID, CostCode to TypeCode, DrClass to ClassID), so a rename on either
                // side must be made on both.
                TbHSPRCorpIncidentType model = new TbHSPRCorpIncidentType();
                model.CorpTypeID = AppGlobal.StrToLong(row["CorpCostID"].ToString());
                model.TypeCode = row["CostCode"].ToString();
                model.TypeName = row["TypeName"].ToString();
                // Numeric fields go through the AppGlobal StrToDec, StrToInt and StrToLong
                // helpers, so blank or malformed text is handled by their rules. A missing column
                // throws and ends in the catch below.
                model.DealLimit = AppGlobal.StrToDec(row["DealLimit"].ToString());
                model.CloseLimit = AppGlobal.StrToDec(row["CloseLimit"].ToString());
                model.OrderLimit = AppGlobal.StrToDec(row["OrderLimit"].ToString());
                model.ReserveHint = AppGlobal.StrToInt(row["ReserveHint"].ToString());
                model.TypeMemo = row["TypeMemo"].ToString();

                model.CorpTypeIndex = AppGlobal.StrToInt(row["CorpTypeIndex"].ToString());
                model.IsTreeRoot = AppGlobal.StrToInt(row["IsTreeRoot"].ToString());

                model.RatedWorkHour = AppGlobal.StrToDec(row["RatedWorkHour"].ToString());
                model.KPIRatio = AppGlobal.StrToDec(row["KPIRatio"].ToString());

                model.DispLimit = AppGlobal.StrToDec(row["DispLimit"].ToString());
                model.ReplyLimit = AppGlobal.StrToDec(row["ReplyLimit"].ToString());

                model.ComWarrantyTime = AppGlobal.StrToInt(row["ComWarrantyTime"].ToString());
                model.IndustryWarrantyTime = AppGlobal.StrToInt(row["IndustryWarrantyTime"].ToString());
                model.ComRepairTime = AppGlobal.StrToInt(row["ComRepairTime"].ToString());
                model.IndustryRepairTime = AppGlobal.StrToInt(row["IndustryRepairTime"].ToString());
                string strCKPlace = string.Empty;
                // The place is derived from which checkbox columns exist in the table, not from
                // their values. Only CKPlace1 gives "户内", only CKPlace2 gives "公区", both give
                // "户内,公区", and neither gives an empty string.
                if (Data.Columns.Contains("CKPlace1") && !Data.Columns.Contains("CKPlace2"))
                {
                    strCKPlace = "户内";
                }
                else if (!Data.Columns.Contains("CKPlace1") && Data.Columns.Contains("CKPlace2"))
                {
                    strCKPlace = "公区";
                }
                else if (Data.Columns.Contains("CKPlace1") && Data.Columns.Contains("CKPlace2"))
                {
                    strCKPlace = "户内,公区";
                }
                else
                {
                    strCKPlace = string.Empty;
                }
                model.DealLimit2 = AppGlobal.StrToDec(row["DealLimit2"].ToString());
                model.IncidentPlace = strCKPlace;

                model.ClassID = AppGlobal.StrToInt(row["DrClass"].ToString());
                model.IsTousu = AppGlobal.StrToInt(row["IsTousu"].ToString());
                model.IsEnabled = AppGlobal.StrToInt(row["IsEnabled"].ToString());

                model.Duty = row["Duty"].ToString();
                model.IsBigClass = AppGlobal.StrToInt(row["IsBigClass"].ToString());
                // EditState "NewRecord" selects insert. Any other value, blank included, updates
                // the record identified by CorpTypeID.
                if (row["EditState"].ToString() == "NewRecord")
                {
                    // When a ChkRoot column is present, the last four characters of the entered
                    // code are dropped before insert. For example, "01020003" becomes "0102". A
                    // non-empty code shorter than four characters makes Substring throw, and the
                    // outer catch then returns an empty string.
                    if (Data.Columns.Contains("ChkRoot"))
                    {
                        if (!string.IsNullOrEmpty(model.TypeCode))
                        {
                            model.TypeCode = model.TypeCode.Substring(0,model.TypeCode.Length-4);
                        }
                    }
                    TWBusinRule objBusinData = new TWBusinRule(Bp.LoginSQLConnStr);
                    // The post links below read model.CorpTypeID after this ref call, so they use
                    // whatever ID the insert leaves on the model. Inserting the links first would
                    // tie them to the client-supplied value.
                    objBusinData.HSPR_CorpIncidentType_Insert(ref model);
                    // AssignedPostIDs is a comma-separated list of role codes. Empty entries are
                    // dropped, so "A,,B," gives two links and a blank value gives none. Duplicates
                    // are kept, and each one is inserted.
                    var strAssignedPostIDs = row["AssignedPostIDs"].ToString().Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var strAssignedPostID in strAssignedPostIDs)
                    {
                        TbHSPRIncidentTypeAssignedPost m_assignedpost = new TbHSPRIncidentTypeAssignedPost();
                        m_assignedpost.RoleCode = strAssignedPostID;
                        m_assignedpost.CorpTypeID = model.CorpTypeID;
                        objBusinData.HSPR_IncidentTypeAssignedPost_Insert(ref m_assignedpost);
                    }

                    // ProcessPostIDs is split the same way, giving one processing-post link per
                    // role code.
                    var strProcessPostIDs = row["ProcessPostIDs"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var strProcessPostID in strProcessPostIDs)
                    {
                        TbHSPRIncidentTypeProcessPost m_processpost = new TbHSPRIncidentTypeProcessPost();
                        m_processpost.RoleCode = strProcessPostID;
                        m_processpost.CorpTypeID = model.CorpTypeID;
                        objBusinData.HSPR_IncidentTypeProcessPost_Insert(ref m_processpost);
                    }
                }
                else
                {
                    TWBusinRule objBusinData = new TWBusinRule(Bp.LoginSQLConnStr);
                    // On update, both link sets are deleted and rebuilt from the submitted lists,
                    // so the lists must be complete: a role code left out is unlinked. The links
                    // are rewritten before the type row itself is updated.
                    objBusinData.HSPR_IncidentTypeProcessPost_Delete(model.CorpTypeID);
                    objBusinData.HSPR_IncidentTypeAssignedPost_Delete(model.CorpTypeID);

                    var strAssignedPostIDs = row["AssignedPostIDs"].ToString().Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var strAssignedPostID in strAssignedPostIDs)
                    {
                        TbHSPRIncidentTypeAssignedPost m_assignedpost = new TbHSPRIncidentTypeAssignedPost();
                        m_assignedpost.RoleCode = strAssignedPostID;
                        m_assignedpost.CorpTypeID = model.CorpTypeID;
                        objBusinData.HSPR_IncidentTypeAssignedPost_Insert(ref m_assignedpost);
                    }

                    var strProcessPostIDs = row["ProcessPostIDs"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var strProcessPostID in strProcessPostIDs)
                    {
                        TbHSPRIncidentTypeProcessPost m_processpost = new TbHSPRIncidentTypeProcessPost();
                        m_processpost.RoleCode = strProcessPostID;
                        m_processpost.CorpTypeID = model.CorpTypeID;
                        objBusinData.HSPR_IncidentTypeProcessPost_Insert(ref m_processpost);
                    }

                    #region model void
                    objBusinData.HSPR_CorpIncidentType_Update(ref model);
                    #endregion
                }
                // The insert and update paths both end by reloading all nodes and returning the
                // same tree JSON as Delete.
                DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpIncidentType_GetAllNodes();
                EasyUiTree tree = new EasyUiTree();
                RetStr = tree.GetTreeJsonByTable(dt, "TypeCode", "TypeName", "PrentTypeCode", "", "TypeCode,CorpTypeID,IsTreeRoot");
            }
            catch
            {
                // Any failure in reading columns, trimming the code, writing or reloading returns
                // an empty string. Writes made before the failure are not undone here.
                RetStr = string.Empty;
            }
            return RetStr;
        }

        /// <summary>
        /// Loads one incident type by CorpTypeID and adds four string columns for its assigned and
        /// processing posts, filled with role names and role codes, then serialises the table
        /// through JSONHelper. The post columns are written to the first result row only. If the ID
        /// matches no type but posts exist, writing to dt.Rows[0] throws.
        /// </summary>
        private string GetIncidentType(DataRow row)
        {
            #region model void
            TbHSPRCorpIncidentType model = new TbHSPRCorpIncidentType();
            // This reads CorpTypeID, whereas Delete and Edit take the ID from the CorpCostID
            // column.
            model.CorpTypeID = AppGlobal.StrToLong(row["CorpTypeID"].ToString());
            #endregion

            TWBusinRule objBusinData = new TWBusinRule(Bp.LoginSQLConnStr);

            DataTable dt = objBusinData.HSPR_CorpIncidentType_Filter(ref model);
            // The columns are added even when there are no posts, so the JSON keeps these keys,
            // left as DBNull in that case.
            dt.Columns.Add("AssignedPost");
            dt.Columns.Add("AssignedPostIDs");
            dt.Columns.Add("ProcessPost");
            dt.Columns.Add("ProcessPostIDs");
            TbHSPRIncidentTypeAssignedPost m_assignedpost = new TbHSPRIncidentTypeAssignedPost();
            m_assignedpost.CorpTypeID = model.CorpTypeID;
            DataTable dt_assignedpost = objBusinData.HSPR_IncidentTypeAssignedPost_Filter(ref m_assignedpost);
            if (dt_assignedpost.Rows.Count > 0)
            {
                var lst_post = new List<string>();
                var lst_rolecode = new List<string>();
                foreach (DataRow r_assignedpost in dt_assignedpost.Rows)
                {
                    // Each role code is quoted for an SQL IN list, with embedded single quotes
                    // doubled. For codes A and B'C the list becomes 'A','B''C'.
                    lst_rolecode.Add(string.Format("'{0}'",r_assignedpost["RoleCode"].ToString().Replace("'", "''")));
                }
                var roleCodes = string.Join(",", lst_rolecode.ToArray());
                //Sys_Role_Base_Filter
                TbSysRole m_role = new TbSysRole();
                // The clause begins with AND, so it follows whatever condition the role filter
                // already applies.
                m_role.SQLEx = string.Format(" AND RoleCode IN ({0})",roleCodes);
                var dt_role = objBusinData.Sys_Role_Base_Filter(ref m_role);
                foreach (DataRow r_role in dt_role.Rows)
                {
                    // Names come in the order the role query returns them, which may differ from
                    // the code order. A code with no matching role row adds no name.
                    lst_post.Add(r_role["RoleName"].ToString());
                }
                
                dt.Rows[0]["AssignedPost"] = string.Join(",", lst_post.ToArray());
                // Stripping every quote from the joined list turns the example 'A','B''C' into
                // A,BC. This is the comma form that IncidentTypeEdit splits back into codes.
                dt.Rows[0]["AssignedPostIDs"] = roleCodes.Replace("'", string.Empty); ;
            }
            TbHSPRIncidentTypeProcessPost m_processpost = new TbHSPRIncidentTypeProcessPost();
            m_processpost.CorpTypeID = model.CorpTypeID;
            // Processing posts are resolved the same way into ProcessPost and ProcessPostIDs.
            DataTable dt_processpost = objBusinData.HSPR_IncidentTypeProcessPost_Filter(ref m_processpost);
            if (dt_processpost.Rows.Count > 0)
            {
                var lst_post = new List<string>();
                var lst_rolecode = new List<string>();
                foreach (DataRow r_processpost in dt_processpost.Rows)
                {
                    lst_rolecode.Add(string.Format("'{0}'", r_processpost["RoleCode"].ToString().Replace("'", "''")));
                }
                var roleCodes = string.Join(",", lst_rolecode.ToArray());
                //Sys_Role_Base_Filter
                TbSysRole m_role = new TbSysRole();
                m_role.SQLEx = string.Format(" AND RoleCode IN ({0})", roleCodes);
                var dt_role = objBusinData.Sys_Role_Base_Filter(ref m_role);
                foreach (DataRow r_role in dt_role.Rows)
                {
                    lst_post.Add(r_role["RoleName"].ToString());
                }

                dt.Rows[0]["ProcessPost"] = string.Join(",", lst_post.ToArray());
                dt.Rows[0]["ProcessPostIDs"] = roleCodes.Replace("'", string.Empty); ;
            }
            // The whole filtered table is serialised. Rows after the first get no post values.
            string result = JSONHelper.FromDataTable(dt);
            return result;
        }
}
}
