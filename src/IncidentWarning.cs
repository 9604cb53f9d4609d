/*
 * Maintains incident-type warning settings and their rule links, driven by an operation name and
 * the first row of a DataTable. Insert stores one warning per comma-separated TypeID, or a single
 * warning when there is no TypeID column. It then stores one rule-link row per RuleID against each
 * new warning's returned ID. Edit runs the same insertion and afterwards deletes the record named
 * by WarningID together with its rule links, so an edited warning ends up with a new ID. Delete
 * removes the warnings listed in a JSON AllData array, and Search builds an SQL filter for a paged
 * view and returns grid JSON.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;

namespace Libraries
{
    public class IncidentWarning : PubInfo
    {
        /// <summary>
        /// Returns "true" or "false" for the write operations, grid JSON for Search, and an empty
        /// string for any other OpType because nothing in the switch matches it.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = string.Empty;
            // Only the first row is read. An empty table throws here, before any try block, so
            // that exception reaches the caller instead of becoming "false".
            DataRow row = Data.Rows[0];
            switch (OpType)
            {
                case "Insert":
                    try
                    {
                        // With a TypeID column, TypeID and TypeName are split in parallel and
                        // matched by position through count. For example, TypeID "4,9", TypeName
                        // "A,B" and RuleID "1,2" give two warnings (type 4 named A, type 9 named
                        // B) and two rule links for each, four links in all.
                        if (Data.Columns.Contains("TypeID"))
                        {
                            string[] TypeID = row["TypeID"].ToString().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            string[] TypeName = row["TypeName"].ToString().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            int count = 0;
                            foreach (string modular in TypeID)
                            {
                                DBComTables.HSPR.TbHSPRIncidentTypeWarning Model = new DBComTables.HSPR.TbHSPRIncidentTypeWarning();
                                Model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                Model.WarningType = row["WarningType"].ToString();
                                Model.WarningHour = AppGlobal.StrToDec(row["WarningHour"].ToString());
                                Model.CorpTypeID = AppGlobal.StrToInt(modular);
                                // If TypeName has fewer entries than TypeID, this index throws.
                                // The catch then returns "false", but warnings and links stored in
                                // earlier passes stay stored.
                                Model.TypeName = TypeName[count];
                                Model.Assignment = row["Assignment"].ToString();
                                Model.AssignmentState = AppGlobal.StrToInt(row["AssignmentState"].ToString());
                                Model.Duty = row["Duty"].ToString();
                                Model.WarningUnit = row["WarningUnit"].ToString();
                                // The insert's return value, as text, is taken as the new
                                // WarningID and parsed back to a long for the rule calls below.
                                string ID = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarning_Insert(ref Model).ToString();
                                //先删除WarningID所对应的规则表数据，保证二者一致性
                                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_DeleteALL(AppGlobal.StrToLong(ID));
                                DBComTables.HSPR.TbHSPRIncidentTypeWarningRule modeChain = new DBComTables.HSPR.TbHSPRIncidentTypeWarningRule();
                                // Empty entries are dropped, so "1,,2," gives two rule links and
                                // an empty RuleID gives none.
                                string[] RuleIDList = row["RuleID"].ToString().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string id in RuleIDList)
                                {
                                    // One rule model is reused for every rule. WarningID, CommID
                                    // and RuleID are all reassigned on each pass before the
                                    // insert.
                                    modeChain.WarningID = 0;
                                    modeChain.WarningID = AppGlobal.StrToLong(ID);
                                    modeChain.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                    modeChain.RuleID = id;
                                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_Insert(ref modeChain);
                                }
                                count++;
                            }
                        }
                        else
                        {
                            // Without TypeID, a single warning is stored with no CorpTypeID or
                            // TypeName set. Its rule links are built the same way as in the loop
                            // above.
                            DBComTables.HSPR.TbHSPRIncidentTypeWarning Model = new DBComTables.HSPR.TbHSPRIncidentTypeWarning();
                            Model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                            Model.WarningType = row["WarningType"].ToString();
                            Model.WarningHour = AppGlobal.StrToDec(row["WarningHour"].ToString());
                            Model.Assignment = row["Assignment"].ToString();
                            Model.AssignmentState = AppGlobal.StrToInt(row["AssignmentState"].ToString());
                            Model.Duty = row["Duty"].ToString();
                            Model.WarningUnit = row["WarningUnit"].ToString();
                            string ID = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarning_Insert(ref Model).ToString();
                            //先删除WarningID所对应的规则表数据，保证二者一致性
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_DeleteALL(AppGlobal.StrToLong(ID));
                            DBComTables.HSPR.TbHSPRIncidentTypeWarningRule modeChain = new DBComTables.HSPR.TbHSPRIncidentTypeWarningRule();
                            string[] RuleIDList = row["RuleID"].ToString().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string id in RuleIDList)
                            {
                                modeChain.WarningID = 0;
                                modeChain.WarningID = AppGlobal.StrToLong(ID);
                                modeChain.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                modeChain.RuleID = id;
                                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_Insert(ref modeChain);
                            }
                        }
                        // Any exception in either branch lands in the catch below. Inserts and
                        // deletes that already ran are not undone here.
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "Edit":
                    try
                    {
                        // This Model is used only by the TypeID branch, which replaces it on every
                        // pass. The other branch builds Model1 instead.
                        DBComTables.HSPR.TbHSPRIncidentTypeWarning Model = new DBComTables.HSPR.TbHSPRIncidentTypeWarning();
                        if (Data.Columns.Contains("TypeID"))
                        {
                            string[] TypeID = row["TypeID"].ToString().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            string[] TypeName = row["TypeName"].ToString().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            int count = 0;
                            foreach (string modular in TypeID)
                            {
                                Model = new DBComTables.HSPR.TbHSPRIncidentTypeWarning();
                                Model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                Model.WarningType = row["WarningType"].ToString();
                                Model.WarningHour = AppGlobal.StrToDec(row["WarningHour"].ToString());
                                Model.CorpTypeID = AppGlobal.StrToInt(modular);
                                Model.TypeName = TypeName[count];
                                Model.Assignment = row["Assignment"].ToString();
                                Model.AssignmentState = AppGlobal.StrToInt(row["AssignmentState"].ToString());
                                Model.Duty = row["Duty"].ToString();
                                Model.WarningUnit = row["WarningUnit"].ToString();
                                // Edit stores fresh rows through the insert call rather than
                                // updating in place, so each saved warning gets a new ID.
                                string ID = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarning_Insert(ref Model).ToString();
                                //先删除WarningID所对应的规则表数据，保证二者一致性
                                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_DeleteALL(AppGlobal.StrToLong(ID));
                                DBComTables.HSPR.TbHSPRIncidentTypeWarningRule modeChain = new DBComTables.HSPR.TbHSPRIncidentTypeWarningRule();
                                string[] RuleIDList = row["RuleID"].ToString().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string id in RuleIDList)
                                {
                                    modeChain.WarningID = 0;
                                    modeChain.WarningID = AppGlobal.StrToLong(ID);
                                    modeChain.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                    modeChain.RuleID = id;
                                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_Insert(ref modeChain);
                                }
                                count++;
                            }
                        }
                        else
                        {
                            DBComTables.HSPR.TbHSPRIncidentTypeWarning Model1 = new DBComTables.HSPR.TbHSPRIncidentTypeWarning();
                            Model1.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                            Model1.WarningType = row["WarningType"].ToString();
                            Model1.WarningHour = AppGlobal.StrToDec(row["WarningHour"].ToString());
                            Model1.Assignment = row["Assignment"].ToString();
                            Model1.AssignmentState = AppGlobal.StrToInt(row["AssignmentState"].ToString());
                            Model1.Duty = row["Duty"].ToString();
                            Model1.WarningUnit = row["WarningUnit"].ToString();
                            string ID = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarning_Insert(ref Model1).ToString();
                            //先删除WarningID所对应的规则表数据，保证二者一致性
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_DeleteALL(AppGlobal.StrToLong(ID));
                            DBComTables.HSPR.TbHSPRIncidentTypeWarningRule modeChain = new DBComTables.HSPR.TbHSPRIncidentTypeWarningRule();
                            string[] RuleIDList = row["RuleID"].ToString().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string id in RuleIDList)
                            {
                                modeChain.WarningID = 0;
                                modeChain.WarningID = AppGlobal.StrToLong(ID);
                                modeChain.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                modeChain.RuleID = id;
                                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_Insert(ref modeChain);
                            }
                        }
                        //新数据保存后再删除原数据及其规则表
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarning_Delete(AppGlobal.StrToLong(row["WarningID"].ToString()));
                        // Both deletes use the WarningID from the input row, which must hold the
                        // old record's ID. Because they run last, an exception during the inserts
                        // skips them and the old record stays as it was.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarningRule_DeleteALL(AppGlobal.StrToLong(row["WarningID"].ToString()));
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "Delete":
                    try
                    {
                        // AllData must be JSON that converts to a table with a WarningID column,
                        // one row per warning to remove. When it converts to no rows, result stays
                        // an empty string rather than "true" or "false".
                        DataTable dt0 = JSONHelper.JsonToDataTable(row["AllData"].ToString());
                        if (dt0.Rows.Count > 0)
                        {
                            try
                            {
                                if (dt0.Rows.Count > 0)
                                {
                                    foreach (DataRow vrow in dt0.Rows)
                                    {
                                        string ID = vrow["WarningID"].ToString();
                                        // Only the warning rows are deleted in this branch. No
                                        // rule-link delete is called here.
                                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentTypeWarning_Delete(AppGlobal.StrToLong(ID));
                                    }
                                }
                                result = "true";
                            }
                            catch
                            {
                                result = "false";
                            }
                        }
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;

                case "Search":
                    int totalProperty = 0;
                    int totalPages = 0;
                    StringBuilder strWhere = new StringBuilder();
                    // Every fragment starts with AND, so the string extends a condition built by
                    // GetList. This first clause keeps only rows whose IsDelete is null or 0.
                    strWhere.Append(" AND IsNull(IsDelete,0) = 0 ");
                    if (Data.Columns.Contains("AssignmentState") && !string.IsNullOrEmpty(row["AssignmentState"].ToString()))
                    {
                        // The value passes through StrToInt before formatting, so what goes into
                        // the SQL text is an int.
                        strWhere.Append(string.Format(@" AND AssignmentState = {0} ", AppGlobal.StrToInt(row["AssignmentState"].ToString())));
                    }
                    if (Data.Columns.Contains("TypeName") && !string.IsNullOrEmpty(row["TypeName"].ToString()))
                    {
                        // Single quotes are doubled, the text is split on commas and each part is
                        // quoted. For example, "3,7" becomes ('3','7') and adds AND CorpTypeID IN
                        // ('3','7'). The TypeName values are compared against the CorpTypeID
                        // column.
                        string typeNameStr = string.Format("('{0}')", string.Join("','", row["TypeName"].ToString().Replace("'", "''").Split(new string[] { ","}, StringSplitOptions.RemoveEmptyEntries)));
                        // If every entry was empty, as with ",", the join gives ('') and it is
                        // blanked here, so no IN clause is added.
                        typeNameStr = typeNameStr.Replace("('')", string.Empty);
                        if (typeNameStr != string.Empty)
                        {
                            strWhere.Append(string.Format(@" AND CorpTypeID IN {0} ", typeNameStr));
                        }
                    }
                    if (Data.Columns.Contains("RuleID") && !string.IsNullOrEmpty(row["RuleID"].ToString()))
                    {
                        string[] arrRuleCollection = row["RuleID"].ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (arrRuleCollection.Length > 0)
                        {
                            // Starting with the always-false 1<>1 lets each rule add a uniform OR
                            // term. RuleID "5,12" yields AND (1<>1 OR RuleID LIKE '%5%' OR RuleID
                            // LIKE '%12%' ). LIKE matches substrings, so '%5%' also matches a
                            // stored value containing 15.
                            strWhere.Append(@" AND (1<>1 ");
                            foreach (string tmpRuleCollection in arrRuleCollection)
                            {
                                strWhere.Append(string.Format(@" OR RuleID LIKE '%{0}%' ", tmpRuleCollection.Replace("'", "''")));
                            }
                            strWhere.Append(@") ");
                        }
                    }
                    // The page and rows values go through Convert.ToInt32, which throws on
                    // non-numeric text. Search has no try block, so such errors reach the caller.
                    // GetList also fills totalProperty and totalPages, which are not used
                    // afterwards.
                    result = JSONHelper.ToEasyUiGrid(BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalPages, strWhere.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "TypeName,WarningHour,RuleID", 0, @"view_HSPR_IncidentTypeWarning_Filter", "WarningID"));
                    break;
            }
            // Only the cases above assign result. An OpType outside Insert, Edit, Delete and
            // Search keeps the initial empty string.
            return result;
        }
    }
}
