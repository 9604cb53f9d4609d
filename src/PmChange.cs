/*
 * Handles personnel change requests as a business-flow form, covering recruitment, entry, rehire,
 * regularization, adjustment and dimission approvals. Save turns a posted DataRow into a change
 * record: it derives ChangeMemo and PersonState from BussType and the date fields, upserts by
 * BussId, and for some types also writes blacklist data, clears dimission fields on the person,
 * and replaces pending role-change rows. Complete reloads an approved change, marks it "已审核",
 * overlays it onto the person record and, for non-dimission types, updates role rights when the
 * person has a system account. Cancel and Reject only change the state, while Select and Del go
 * through stored procedures. Logins whose corp ID is "1824" use parallel _1824 models and BLL
 * methods in Save and Complete, and several methods set shared static connection strings from the
 * login page before querying.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.Model.Sys;

namespace Libraries
{
    /// <summary>
    /// 入职管理
    /// </summary>
    public class PmChange : BussFlowForm
    {
        
       #region HtmlView

        /// <summary>
        /// Returns the template path for this form's view, the same for every request.
        /// </summary>
        public override string View()
        {
            return "FormView/change.htm";
        }

        #endregion

        #region Save
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Row"></param>

        #region Model
        private ELBELIA.Model.Pm.Tb_Pm_Change M_Change = new ELBELIA.Model.Pm.Tb_Pm_Change();

        /// <summary>
        /// Instance fields hold the change model that Save fills. Save replaces each with a new
        /// object from ToModel, and Complete declares locals with the same names that hide these
        /// fields.
        /// </summary>
        private ELBELIA.Model.Pm.Tb_Pm_Change_1824 M_Change_1824 = new ELBELIA.Model.Pm.Tb_Pm_Change_1824();
        #endregion

        #region BLL

        /// <summary>
        /// Used by Save for Exists, Add/Update and SaveRoleChange. Complete, Cancel and Reject
        /// create their own Bll_Tb_Pm_Change instances instead.
        /// </summary>
        private ELBELIA.BLL.Pm.Bll_Tb_Pm_Change B_Change = new ELBELIA.BLL.Pm.Bll_Tb_Pm_Change();
       
        #endregion

        #region B_Blacklist

        /// <summary>
        /// Reused across Save calls: each dimission save gives it a new GUID and timestamp before
        /// adding. Cause is only assigned when the posted row has a non-empty Cause column;
        /// otherwise the object keeps whatever it already held.
        /// </summary>
        private ELBELIA.Model.Pm.Tb_Pm_Blacklist M_Blacklist = new ELBELIA.Model.Pm.Tb_Pm_Blacklist();
        /// <summary>
        /// Save adds blacklist rows through it, and Complete queries existing rows by PersonId (and
        /// IsRemove) through it.
        /// </summary>
        private ELBELIA.BLL.Pm.Bll_Tb_Pm_Blacklist B_Blacklist = new ELBELIA.BLL.Pm.Bll_Tb_Pm_Blacklist();

        #endregion

        #region B_PersonListExtend

        /// <summary>
        /// Extension record that carries the blacklist flag, reason, time and user. Complete either
        /// loads it by PpId or builds a new one with a fresh GUID.
        /// </summary>
        ELBELIA.Model.Pm.Tb_Pm_PersonListExtend M_PersonListExtend = new ELBELIA.Model.Pm.Tb_Pm_PersonListExtend();
        /// <summary>
        /// Complete reads extension rows by PId and then adds or updates them through this BLL.
        /// </summary>
        ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonListExtend B_PersonListExtend = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonListExtend();

        #endregion

        #region Page

        /// <summary>
        /// Login context that supplies the connection string, corp ID, user name and user code read
        /// by every method below.
        /// </summary>
        private BasePage Bp = new BasePage();

        #endregion
        /// <summary>
        /// Stores a submitted change request and returns "true". It returns "false" without writing
        /// anything when the login roles lack right "1001". Errors before the role-change block
        /// propagate to the caller; errors inside that block are swallowed after the change record
        /// is already stored.
        /// </summary>
        public override string Save(DataRow Row)
        {
            
            // CheckIsCanOperate returns a string, and only the exact value "false" blocks the
            // save; any other value lets it continue.
            if (BaseFun.CheckIsCanOperate(Common.Global_Var.LoginRoles.ToString(), "1001") == "false")
            {
                return "false";
            }
            // This local BasePage hides the Bp field for the rest of the method, so all login
            // values in Save come from it.
            BasePage Bp = new BasePage();
            // Each Dapper update below assigns a fresh SqlConnection to this variable before use.
            IDbConnection myConnection = new SqlConnection(Bp.LoginSQLConnStr);

            // Corp "1824" uses the Tb_Pm_Change_1824 model and the _1824 BLL methods. The else
            // branch repeats the same steps on Tb_Pm_Change.
            if (Bp.LoginCorpID.ToString() == "1824")
            {
                // ToModel maps same-named row columns onto a new model. The posted BussId then
                // becomes the change Id, which is also the key the Exists check uses later.
                M_Change_1824 = BaseModel<ELBELIA.Model.Pm.Tb_Pm_Change_1824>.ToModel(Row);
                M_Change_1824.Id = Row["BussId"].ToString();
                // Every save resets the state to "审核中" (under review), whatever it was before.
                // ChangeDate is stored as text in the "yyyy-MM-dd HH:mm:ss" format.
                M_Change_1824.ChangeState = "审核中";
                M_Change_1824.ChangeDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // StartDate is converted to its string form and back through DateTime.Parse, so an
                // empty or unparseable start date throws here, before any record is written.
                M_Change_1824.StartDate = System.DateTime.Parse(M_Change_1824.StartDate.ToString());
                M_Change_1824.HandleUserName = Bp.LoginUserName;
                // BussType selects the memo text and the PersonState recorded on the change. A
                // type that matches no case leaves both as mapped from the row, and a null
                // BussType throws on ToString.
                switch (M_Change_1824.BussType.ToString())
                {
                    case "招聘审批":
                        // Memo lists recruit date, department and role. The state then follows
                        // from which dates are filled, e.g. recruit and entry dates set with no
                        // formal date gives "已入职未转正". Without a recruit date no branch matches and
                        // PersonState keeps the mapped value.
                        M_Change_1824.ChangeMemo = "招聘时间：" + AppGlobal.StrToStr(M_Change_1824.RecruitDate.ToString()) + ",应聘部门：" + AppGlobal.StrToStr(M_Change_1824.RecruitDepart.ToString())
                                              + ",应聘岗位：" + AppGlobal.StrToStr(M_Change_1824.RecruitRole.ToString());
                        //如果是应聘申请
                        if ((!string.IsNullOrEmpty(M_Change_1824.RecruitDate.ToString()))
                            && string.IsNullOrEmpty(M_Change_1824.EntryDate.ToString()))
                        {
                            // Recruit date present, entry date empty: the applicant is recorded as
                            // applied but not yet joined.
                            M_Change_1824.PersonState = "已应聘未入职";
                        }
                        else if ((!string.IsNullOrEmpty(M_Change_1824.RecruitDate.ToString()))
                            && (!string.IsNullOrEmpty(M_Change_1824.EntryDate.ToString()))
                            && (string.IsNullOrEmpty(M_Change_1824.FormalDate.ToString())))
                        {
                            // Recruit and entry dates present, formal date empty.
                            M_Change_1824.PersonState = "已入职未转正";
                        }
                        else if ((!string.IsNullOrEmpty(M_Change_1824.RecruitDate.ToString()))
                                                            && (!string.IsNullOrEmpty(M_Change_1824.EntryDate.ToString()))
                                                            && (!string.IsNullOrEmpty(M_Change_1824.FormalDate.ToString())))
                        {
                            // All three dates are filled, so the person counts as a formal
                            // employee who has not left.
                            M_Change_1824.PersonState = "已转正未离职";
                        }
                        break;
                    case "入职审批":
                        // With an entry date and no formal date the state is "已入职未转正"; with both
                        // it is "已转正未离职". With no entry date neither branch runs.
                        M_Change_1824.ChangeMemo = "入职时间：" + AppGlobal.StrToStr(M_Change_1824.EntryDate.ToString());
                        if ((!string.IsNullOrEmpty(M_Change_1824.EntryDate.ToString()))
                                                           && string.IsNullOrEmpty(M_Change_1824.FormalDate.ToString()))
                        {
                            M_Change_1824.PersonState = "已入职未转正";
                        }
                        else if ((!string.IsNullOrEmpty(M_Change_1824.EntryDate.ToString()))
                                                            && (!string.IsNullOrEmpty(M_Change_1824.FormalDate.ToString())))
                        {
                            M_Change_1824.PersonState = "已转正未离职";
                        }
                        break;
                    case "返聘审批":
                        // Rehire uses exactly the same memo and state rule as entry approval.
                        M_Change_1824.ChangeMemo = "入职时间：" + AppGlobal.StrToStr(M_Change_1824.EntryDate.ToString());
                        if ((!string.IsNullOrEmpty(M_Change_1824.EntryDate.ToString()))
                                                            && string.IsNullOrEmpty(M_Change_1824.FormalDate.ToString()))
                        {
                            M_Change_1824.PersonState = "已入职未转正";
                        }
                        else if ((!string.IsNullOrEmpty(M_Change_1824.EntryDate.ToString()))
                                                            && (!string.IsNullOrEmpty(M_Change_1824.FormalDate.ToString())))
                        {
                            M_Change_1824.PersonState = "已转正未离职";
                        }
                        break;
                    case "转正审批":
                        // Regularization sets the formal-employee state unconditionally, whether
                        // or not FormalDate is filled.
                        M_Change_1824.ChangeMemo = "转正时间：" + AppGlobal.StrToStr(M_Change_1824.FormalDate.ToString());
                        M_Change_1824.PersonState = "已转正未离职";
                        break;
                    case "调整审批":
                        // An adjustment keeps the person's current state, read from the person
                        // record by Pid. If GetModel returns null, reading PersonState on the next
                        // lines throws.
                        ELBELIA.Model.Pm.Tb_Pm_PersonList m_PersonList = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList().GetModel(M_Change_1824.Pid.ToString());
                        // The level code goes through AppGlobal.StrToStr, but RoleCode is appended
                        // as it stands.
                        M_Change_1824.ChangeMemo = "调整审批,职级：" + AppGlobal.StrToStr(M_Change_1824.PersonLevelCode) + ",岗位：" + M_Change_1824.RoleCode;
                        M_Change_1824.PersonState = m_PersonList.PersonState;
                        break;
                    case "离职审批":
                        // The memo lists the expected and the handled leaving dates, and the state
                        // becomes "已离职". This case also records blacklist data for the person.
                        M_Change_1824.ChangeMemo = "预计离职时间：" + AppGlobal.StrToStr(M_Change_1824.DimissionDate.ToString())
                                                      + ",办理离职时间：" + M_Change_1824.WorkDimissionDate.ToString();
                        M_Change_1824.PersonState = "已离职";

                        // The Row indexer throws if the IsRemove or Pid column is missing, and
                        // Convert.ToInt32 throws on DBNull. Either way the save stops before the
                        // change record is written, because the upsert comes after this switch.
                        M_Blacklist.BlacklistId = Guid.NewGuid().ToString();
                        M_Blacklist.BlacklistTime = DateTime.Now;
                        if (Row.Table.Columns.Contains("Cause"))
                        {
                            if (!string.IsNullOrEmpty(Row["Cause"].ToString()))
                            {
                                M_Blacklist.Cause = Row["Cause"].ToString();
                            }
                        }
                        // The same IsRemove value is stored on the blacklist row and also decides
                        // the extension-table flag below.
                        M_Blacklist.IsRemove = Convert.ToInt32(Row["IsRemove"]);
                        M_Blacklist.AddName = Bp.LoginUserName;
                        M_Blacklist.PersonId = Row["Pid"].ToString();

                        //保存黑名单信息
                        B_Blacklist.Add(M_Blacklist);

                        //保存人员
                        if (Convert.ToInt32(Row["IsRemove"]) == 1)
                        {
                            // IsRemove 1 sets blacklistperson to '是' for the person's extension
                            // row. Single quotes in Pid are doubled so the value stays one SQL
                            // literal, and the update runs on PrivateConnectionString.
                            string sql4 = "update Tb_Pm_PersonListExtend set  blacklistperson='是' where PId='" + Row["Pid"].ToString().Replace("'", "''") + "'";
                            DbHelperSQLP db4 = new DbHelperSQLP(PubConstant.PrivateConnectionString);
                            db4.ExecuteSql(sql4);
                        }
                        else
                        {
                            // Any other IsRemove value, e.g. 0, clears the flag to an empty
                            // string. If no extension row has this PId, the update affects no
                            // rows.
                            string sql5 = "update Tb_Pm_PersonListExtend set  blacklistperson='' where PId='" + Row["Pid"].ToString().Replace("'", "''") + "'";
                            DbHelperSQLP db5 = new DbHelperSQLP(PubConstant.PrivateConnectionString);
                            db5.ExecuteSql(sql5);
                        }
                        break;
                }

                // Upsert keyed by BussId: saving the same request again updates the existing
                // change row instead of adding another one.
                if (B_Change.Exists(Row["BussId"].ToString()))
                {
                    B_Change.Update_1824(M_Change_1824);
                }
                else
                {
                    B_Change.Add_1824(M_Change_1824);
                }

                #region 离职设置到期日

                // Second pass over BussType, run after the change is stored. Entry and rehire
                // approvals clear the person's dimission fields, but only when DimissionType is
                // set, so a person without dimission data is not rewritten.
                switch (M_Change_1824.BussType.ToString())
                {
                    case "入职审批":
                        {
                            ELBELIA.Model.Pm.Tb_Pm_PersonList personModel = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
                            var bllPerson = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
                            // The person is read through the base Tb_Pm_PersonList model even in
                            // the 1824 branch, and written back with DapperExtensions.
                            personModel = bllPerson.GetModel(M_Change_1824.Pid);

                            if (personModel != null && personModel.DimissionType != null)
                            {
                                personModel.DimissionReason = null;
                                personModel.EndCheckDate = null;
                                personModel.IsStopSalary = null;
                                personModel.DimissionType = null;
                                personModel.DimissionDate = null;
                                personModel.WorkDimissionDate = null;
                                // A new SqlConnection built from the login string is created for
                                // this update. The loaded model is written back with the fields
                                // above set to null.
                                myConnection = new SqlConnection(Bp.LoginSQLConnStr);
                                DapperExtensions.DapperExtensions.Update<ELBELIA.Model.Pm.Tb_Pm_PersonList>(myConnection, personModel);
                            }
                        }
                        break;
                    case "返聘审批":
                        {
                            //要把离职原因、截止点核算日、是否停薪、离职类型、离职日期、办理离职日期设为空

                            ELBELIA.Model.Pm.Tb_Pm_PersonList personModelReceptions = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
                            // Rehire clears the same set of dimission fields as entry approval,
                            // under the same DimissionType condition.
                            var bllPersonReceptions = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
                            personModelReceptions = bllPersonReceptions.GetModel(M_Change_1824.Pid);

                            if (personModelReceptions != null && personModelReceptions.DimissionType != null)
                            {
                                personModelReceptions.DimissionReason = null;
                                personModelReceptions.EndCheckDate = null;
                                personModelReceptions.IsStopSalary = null;
                                personModelReceptions.DimissionType = null;
                                personModelReceptions.DimissionDate = null;
                                personModelReceptions.WorkDimissionDate = null;
                                personModelReceptions.EndCheckDate = null;
                                myConnection = new SqlConnection(Bp.LoginSQLConnStr);
                                DapperExtensions.DapperExtensions.Update<ELBELIA.Model.Pm.Tb_Pm_PersonList>(myConnection, personModelReceptions);
                            }
                        }
                        break;
                }


                #endregion

                // Role-change sync runs only when the row has a non-empty SysAccount that resolves
                // to a UserCode. Any exception in this block is caught and dropped, so Save still
                // returns "true".
                try
                {
                    if (Row.Table.Columns.Contains("SysAccount") && Row["SysAccount"].ToString().Trim() != "")
                    {
                        string UserCode = "";
                        //查看OA中工号在系统用户表中是否存在
                        BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
                        // Looks up the UserCode for the trimmed login code. If several rows match,
                        // the loop keeps the last one; if none match, UserCode stays empty and
                        // nothing below runs.
                        DataTable dtu = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query("SELECT UserCode FROM view_Sys_User_Filter WHERE LoginCode='" + Row["SysAccount"].ToString().Trim().Replace("'", "''") + "' ").Tables[0]; 
                        for (int i = 0; i < dtu.Rows.Count; i++)
                        {
                            UserCode = dtu.Rows[i]["UserCode"].ToString();
                        }
                        if (UserCode != "")
                        {
                            // OaResult is a JSON array whose elements carry OprLevelCode and
                            // DepCode. Rows for this change with an empty RoleCode are deleted
                            // first, then re-added, so a resubmission replaces the OA-side rows
                            // while leaving system-role rows alone.
                            if (Row.Table.Columns.Contains("OaResult") && Row["OaResult"].ToString().Trim()!="")
                            {
                                string delsql = "delete Tb_Pm_RoleChange where ChangeID='" + M_Change_1824.Id.Replace("'", "''") + "' and (RoleCode is null or len(RoleCode)=0) ";
                                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(delsql);

                                DataTable dtok = JSONHelper.JsonToDataTable(Row["OaResult"].ToString().Trim());
                                for (int i = 0; i < dtok.Rows.Count; i++)
                                {
                                    // Each element is saved with an empty RoleCode, which is
                                    // exactly what the delete above matches on the next save.
                                    B_Change.SaveRoleChange(M_Change_1824.Id, M_Change_1824.Pid, UserCode, "", dtok.Rows[i]["OprLevelCode"].ToString(), dtok.Rows[i]["DepCode"].ToString()); 
                                } 
                            }
                            // SystemApprovalResult mirrors the OA block, but it deletes rows with
                            // no OprLevelCode and re-adds one row per element's RoleCode.
                            if (Row.Table.Columns.Contains("SystemApprovalResult") && Row["SystemApprovalResult"].ToString().Trim() != "")
                            {
                                string delsql = "delete Tb_Pm_RoleChange where ChangeID='" + M_Change_1824.Id.Replace("'", "''") + "' and (OprLevelCode is null or len(OprLevelCode)=0) ";
                                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(delsql);

                                DataTable dtsys = JSONHelper.JsonToDataTable(Row["SystemApprovalResult"].ToString().Trim());
                                for (int i = 0; i < dtsys.Rows.Count; i++)
                                {
                                    // System rows store only RoleCode, leaving level and
                                    // department empty, so the OA delete above never removes them.
                                    B_Change.SaveRoleChange(M_Change_1824.Id, M_Change_1824.Pid, UserCode, dtsys.Rows[i]["RoleCode"].ToString(), "", ""); 
                                }
                            }
                        } 
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Same steps as the 1824 branch, applied to the base Tb_Pm_Change model with
                // B_Change.Update/Add instead of the _1824 variants.
                M_Change = BaseModel<ELBELIA.Model.Pm.Tb_Pm_Change>.ToModel(Row);
                M_Change.Id = Row["BussId"].ToString();
                M_Change.ChangeState = "审核中";
                M_Change.ChangeDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                M_Change.StartDate = System.DateTime.Parse(M_Change.StartDate.ToString());
                M_Change.HandleUserName = Bp.LoginUserName;
                // Memo and PersonState rules per BussType match the 1824 branch case for case.
                switch (M_Change.BussType.ToString())
                {
                    case "招聘审批":
                        M_Change.ChangeMemo = "招聘时间：" + AppGlobal.StrToStr(M_Change.RecruitDate.ToString()) + ",应聘部门：" + AppGlobal.StrToStr(M_Change.RecruitDepart.ToString())
                                             + ",应聘岗位：" + AppGlobal.StrToStr(M_Change.RecruitRole.ToString());
                        //如果是应聘申请
                        if ((!string.IsNullOrEmpty(M_Change.RecruitDate.ToString()))
                            && string.IsNullOrEmpty(M_Change.EntryDate.ToString()))
                        {
                            M_Change.PersonState = "已应聘未入职";
                        }
                        else if ((!string.IsNullOrEmpty(M_Change.RecruitDate.ToString()))
                            && (!string.IsNullOrEmpty(M_Change.EntryDate.ToString()))
                            && (string.IsNullOrEmpty(M_Change.FormalDate.ToString())))
                        {
                            M_Change.PersonState = "已入职未转正";
                        }
                        else if ((!string.IsNullOrEmpty(M_Change.RecruitDate.ToString()))
                                                            && (!string.IsNullOrEmpty(M_Change.EntryDate.ToString()))
                                                            && (!string.IsNullOrEmpty(M_Change.FormalDate.ToString())))
                        {
                            M_Change.PersonState = "已转正未离职";
                        }
                        break;
                    case "入职审批":
                        M_Change.ChangeMemo = "入职时间：" + AppGlobal.StrToStr(M_Change.EntryDate.ToString());
                        if ((!string.IsNullOrEmpty(M_Change.EntryDate.ToString()))
                                                           && string.IsNullOrEmpty(M_Change.FormalDate.ToString()))
                        {
                            M_Change.PersonState = "已入职未转正";
                        }
                        else if ((!string.IsNullOrEmpty(M_Change.EntryDate.ToString()))
                                                            && (!string.IsNullOrEmpty(M_Change.FormalDate.ToString())))
                        {
                            M_Change.PersonState = "已转正未离职";
                        }
                        break;
                    case "返聘审批":
                        M_Change.ChangeMemo = "入职时间：" + AppGlobal.StrToStr(M_Change.EntryDate.ToString());
                        if ((!string.IsNullOrEmpty(M_Change.EntryDate.ToString()))
                                                           && string.IsNullOrEmpty(M_Change.FormalDate.ToString()))
                        {
                            M_Change.PersonState = "已入职未转正";
                        }
                        else if ((!string.IsNullOrEmpty(M_Change.EntryDate.ToString()))
                                                            && (!string.IsNullOrEmpty(M_Change.FormalDate.ToString())))
                        {
                            M_Change.PersonState = "已转正未离职";
                        }
                        break;
                    case "转正审批":
                        M_Change.ChangeMemo = "转正时间：" + AppGlobal.StrToStr(M_Change.FormalDate.ToString());
                        M_Change.PersonState = "已转正未离职";
                        break;
                    case "调整审批":
                        // Adjustment reads the person's current state. If GetModel returns null,
                        // the state read throws before the change is stored.
                        ELBELIA.Model.Pm.Tb_Pm_PersonList m_PersonList = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList().GetModel(M_Change.Pid.ToString());
                        M_Change.ChangeMemo = "调整审批,职级：" + AppGlobal.StrToStr(M_Change.PersonLevelCode) + ",岗位：" + M_Change.RoleCode;
                        M_Change.PersonState = m_PersonList.PersonState;
                        break;
                    case "离职审批":
                        M_Change.ChangeMemo = "预计离职时间：" + AppGlobal.StrToStr(M_Change.DimissionDate.ToString())
                                                      + ",办理离职时间：" + M_Change.WorkDimissionDate.ToString();
                        M_Change.PersonState = "已离职";

                        // Each dimission save adds a blacklist row with a new GUID, then sets or
                        // clears the extension flag according to IsRemove.
                        M_Blacklist.BlacklistId = Guid.NewGuid().ToString();
                        M_Blacklist.BlacklistTime = DateTime.Now;
                        if (Row.Table.Columns.Contains("Cause"))
                        {
                            if (!string.IsNullOrEmpty(Row["Cause"].ToString()))
                            {
                                M_Blacklist.Cause = Row["Cause"].ToString();
                            }
                        }
                        M_Blacklist.IsRemove = Convert.ToInt32(Row["IsRemove"]);
                        M_Blacklist.AddName = Bp.LoginUserName;
                        M_Blacklist.PersonId = Row["Pid"].ToString();

                        //保存黑名单信息
                        B_Blacklist.Add(M_Blacklist);

                        //保存人员
                        if (Convert.ToInt32(Row["IsRemove"]) == 1)
                        {
                            string sql4 = "update Tb_Pm_PersonListExtend set  blacklistperson='是' where PId='" + Row["Pid"].ToString().Replace("'", "''") + "'";
                            DbHelperSQLP db4 = new DbHelperSQLP(PubConstant.PrivateConnectionString);
                            db4.ExecuteSql(sql4);
                        }
                        else
                        {
                            string sql5 = "update Tb_Pm_PersonListExtend set  blacklistperson='' where PId='" + Row["Pid"].ToString().Replace("'", "''") + "'";
                            DbHelperSQLP db5 = new DbHelperSQLP(PubConstant.PrivateConnectionString);
                            db5.ExecuteSql(sql5);
                        }
                        break;
                }

                // Upsert keyed by BussId, as in the 1824 branch, but through Update and Add on the
                // base model.
                if (B_Change.Exists(Row["BussId"].ToString()))
                {
                    B_Change.Update(M_Change);
                }
                else
                {
                    B_Change.Add(M_Change);
                }

                #region 离职设置到期日

                // Entry and rehire approvals clear the person's dimission fields when
                // DimissionType is set, the same as in the 1824 branch.
                switch (M_Change.BussType.ToString())
                {
                    case "入职审批":
                        {
                            ELBELIA.Model.Pm.Tb_Pm_PersonList personModel = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
                            var bllPerson = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
                            personModel = bllPerson.GetModel(M_Change.Pid);

                            if (personModel != null && personModel.DimissionType != null)
                            {
                                personModel.DimissionReason = null;
                                personModel.EndCheckDate = null;
                                personModel.IsStopSalary = null;
                                personModel.DimissionType = null;
                                personModel.DimissionDate = null;
                                personModel.WorkDimissionDate = null;
                                myConnection = new SqlConnection(Bp.LoginSQLConnStr);
                                DapperExtensions.DapperExtensions.Update<ELBELIA.Model.Pm.Tb_Pm_PersonList>(myConnection, personModel);
                            }
                        }
                        break;
                    case "返聘审批":
                        {
                            //要把离职原因、截止点核算日、是否停薪、离职类型、离职日期、办理离职日期设为空

                            ELBELIA.Model.Pm.Tb_Pm_PersonList personModelReceptions = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
                            var bllPersonReceptions = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
                            personModelReceptions = bllPersonReceptions.GetModel(M_Change.Pid);

                            if (personModelReceptions != null && personModelReceptions.DimissionType != null)
                            {
                                personModelReceptions.DimissionReason = null;
                                personModelReceptions.EndCheckDate = null;
                                personModelReceptions.IsStopSalary = null;
                                personModelReceptions.DimissionType = null;
                                personModelReceptions.DimissionDate = null;
                                personModelReceptions.WorkDimissionDate = null;
                                personModelReceptions.EndCheckDate = null;
                                myConnection = new SqlConnection(Bp.LoginSQLConnStr);
                                DapperExtensions.DapperExtensions.Update<ELBELIA.Model.Pm.Tb_Pm_PersonList>(myConnection, personModelReceptions);
                            }
                        }
                        break;
                }


                #endregion

                // Role-change rows are rebuilt from OaResult and SystemApprovalResult exactly as
                // in the 1824 branch. Exceptions here are ignored.
                try
                {
                    if (Row.Table.Columns.Contains("SysAccount") && Row["SysAccount"].ToString().Trim() != "")
                    {
                        string UserCode = "";
                        //查看OA中工号在系统用户表中是否存在
                        BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
                        // The last matching UserCode wins. An empty result skips all role-change
                        // writes.
                        DataTable dtu = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query("SELECT UserCode FROM view_Sys_User_Filter WHERE LoginCode='" + Row["SysAccount"].ToString().Trim().Replace("'", "''") + "' ").Tables[0]; 
                        for (int i = 0; i < dtu.Rows.Count; i++)
                        {
                            UserCode = dtu.Rows[i]["UserCode"].ToString();
                        }
                        if (UserCode != "")
                        {
                            if (Row.Table.Columns.Contains("OaResult") && Row["OaResult"].ToString().Trim()!="")
                            {
                                string delsql = "delete Tb_Pm_RoleChange where ChangeID='" + M_Change.Id.Replace("'", "''") + "' and (RoleCode is null or len(RoleCode)=0) ";
                                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(delsql);

                                DataTable dtok = JSONHelper.JsonToDataTable(Row["OaResult"].ToString().Trim());
                                for (int i = 0; i < dtok.Rows.Count; i++)
                                {
                                    B_Change.SaveRoleChange(M_Change.Id, M_Change.Pid, UserCode, "", dtok.Rows[i]["OprLevelCode"].ToString(), dtok.Rows[i]["DepCode"].ToString()); 
                                } 
                            }
                            if (Row.Table.Columns.Contains("SystemApprovalResult") && Row["SystemApprovalResult"].ToString().Trim() != "")
                            {
                                string delsql = "delete Tb_Pm_RoleChange where ChangeID='" + M_Change.Id.Replace("'", "''") + "' and (OprLevelCode is null or len(OprLevelCode)=0) ";
                                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(delsql);

                                DataTable dtsys = JSONHelper.JsonToDataTable(Row["SystemApprovalResult"].ToString().Trim());
                                for (int i = 0; i < dtsys.Rows.Count; i++)
                                {
                                    B_Change.SaveRoleChange(M_Change.Id, M_Change.Pid, UserCode, dtsys.Rows[i]["RoleCode"].ToString(), "", ""); 
                                }
                            }
                        } 
                    }
                }
                catch (Exception)
                {
                }
            }

            // Reaching this line means every write before the role-change block succeeded. Earlier
            // failures throw instead of returning "false".
            return "true";
        }
        #endregion

        #region Edit
        /// <summary>
        /// Returns the matching row of View_Tb_Pm_Change_Edit_Files as JSON. A null Id is treated
        /// as an empty string, and quotes are doubled. The static BusinessRule connection string is
        /// set from the login, while the query itself runs on PrivateConnectionString.
        /// </summary>
        public override string Edit(string Id)
        {
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query("SELECT * FROM View_Tb_Pm_Change_Edit_Files WHERE Id='" + (Id ?? "").Replace("'", "''") + "' ").Tables[0];
            return JSONHelper.FromDataTable(dt);
        }
        #endregion

        #region Del
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override string Del(string Id)
        {
            // Requires right "1003"; otherwise it returns "false" without deleting anything.
            if (BaseFun.CheckIsCanOperate(Common.Global_Var.LoginRoles.ToString(), "1003") == "false")
            {
                return "false";
            }
            // The procedure's outcome is not inspected: "true" is returned whenever DelPmChange
            // does not throw.
            DelPmChange(Id);
            return "true";
        }
        #endregion

        #region 
        /// <summary>
        /// Delegates to GetChangeList(DataRow), which pages the changes of the Pid in the row and
        /// returns grid JSON.
        /// </summary>
        public override string Select(DataRow Row)
        {
            string myResult = GetChangeList(Row);
            return myResult;
        }
        #endregion

        #region 
        /// <summary>
        /// Always returns an empty string, whatever the row holds.
        /// </summary>
        public override string DataRequest(DataRow Row)
        {
            string myResult = "";
            return myResult;
        }
        #endregion

        #region Complete
        /// <summary>
        /// Applies an approved change to the person record and returns "true"; this method performs
        /// no permission check. Order: mark the change "已审核", reread it as a DataRow, load the
        /// person, apply type-specific name and blacklist edits, set department and role from
        /// lookups, overlay the change row, save the person, then update roles or, for dimission,
        /// sync externally.
        /// </summary>
        public override string Complete(string Id)
        {
            // These locals hide the fields of the same names for the whole method.
            ELBELIA.Model.Pm.Tb_Pm_Change M_Change = new ELBELIA.Model.Pm.Tb_Pm_Change();
            ELBELIA.Model.Pm.Tb_Pm_Change_1824 M_Change_1824 = new ELBELIA.Model.Pm.Tb_Pm_Change_1824();
            // The shared PubConstant.PrivateConnectionString is pointed at the login database
            // before any BLL call, and the later assignments set the same value again.
            ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;
            ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;

            // A separate change BLL, so Complete does not use the B_Change field.
            ELBELIA.BLL.Pm.Bll_Tb_Pm_Change hm_change = new ELBELIA.BLL.Pm.Bll_Tb_Pm_Change();

            /*--------------单独处理1824--------------*/
            if (Bp.LoginCorpID.ToString() == "1824")
            {
                // The change is marked approved and saved before any person update. If a later
                // step throws, the change stays "已审核" while the person record is left unchanged.
                // If GetModel_1824 returns null, the state assignment throws.
                M_Change_1824= hm_change.GetModel_1824(Id);

                M_Change_1824.ChangeState = "已审核";
                hm_change.Update_1824(M_Change_1824);
                //更新人员表里面的相关信息
                DataRow Row = hm_change.GetList_1824("Id='" + (Id ?? "").Replace("'", "''") + "'").Tables[0].Rows[0];
                // The change was just reread as a DataRow (Rows[0] throws when no row matches) for
                // the overlay below. The person is loaded by the change's Pid.
                ELBELIA.Model.Pm.Tb_Pm_PersonList_1824 m_Person = new ELBELIA.Model.Pm.Tb_Pm_PersonList_1824();
                ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;
                ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList person = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
                m_Person = person.GetModel_1824(M_Change_1824.Pid.ToString());
                // Company subject and its change date move to the person only when both the new
                // subject and the new date are non-empty.
                if (M_Change_1824.CompanySubjectLate != null && M_Change_1824.CompanySubjectLate != "" && M_Change_1824.CompanySubjectChangeDateLate != null && M_Change_1824.CompanySubjectChangeDateLate.ToString() != "")
                {
                    m_Person.CompanySubject = M_Change_1824.CompanySubjectLate;
                    m_Person.CompanySubjectChangeDate = M_Change_1824.CompanySubjectChangeDateLate;
                }

                // Entry and rehire approvals clear the handled leaving date. FormalDate is cleared
                // only when BussTypeChild is "入职审批".
                if (M_Change_1824.BussType == "入职审批" || M_Change_1824.BussType == "返聘审批")
                {
                    if (M_Change_1824.BussTypeChild == "入职审批")
                        m_Person.FormalDate = null;
                    m_Person.WorkDimissionDate = null;
                    // Both suffixes are stripped, e.g. a name ending in "(离职)(黑名单)" loses both
                    // markers and keeps only the base name.
                    m_Person.Name = m_Person.Name.Replace("(离职)", "");
                    m_Person.Name = m_Person.Name.Replace("(黑名单)", "");
                    // When any blacklist row exists for the person, the extension flag is cleared
                    // but the first row's Cause is copied in, along with the current time and
                    // login user. With no extension row, nothing is written.
                    DataTable dtblack = B_Blacklist.GetList("PersonId ='" + (m_Person.Id ?? "").Replace("'", "''") + "'").Tables[0];
                    if (dtblack.Rows.Count > 0)
                    {
                        DataSet ds = B_PersonListExtend.GetList(" PId='" + (m_Person.Id ?? "").Replace("'", "''") + "'");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            M_PersonListExtend = B_PersonListExtend.GetModel(ds.Tables[0].Rows[0]["PpId"].ToString());
                            M_PersonListExtend.BlacklistPerson = "";
                            M_PersonListExtend.BlackAddBecouse = dtblack.Rows[0]["Cause"].ToString();
                            M_PersonListExtend.BlackAddTime = DateTime.Now;
                            M_PersonListExtend.BlackAddUser = Bp.LoginUserCode;
                            B_PersonListExtend.Update(M_PersonListExtend);
                        }
                    }
                }

                //保存离职审批
                if (M_Change_1824.BussType == "离职审批")
                {
                    // Dimission extras run only when the corp ID is "1753": "(离职)" is appended to
                    // the name, the system user for the account is deleted, and blacklist rows
                    // with IsRemove=1 are carried into the extension record.
                    if (Bp.LoginCorpID == "1753")
                    {
                        m_Person.Name = m_Person.Name + "(离职)";
                        if (m_Person.SysAccount != "")
                        {
                            person.DeleteUserByLoginCode(m_Person.SysAccount);
                        }

                        // Only blacklist rows with IsRemove=1 count, and the Cause of the first
                        // such row is used.
                        DataTable dts = B_Blacklist.GetList("PersonId ='" + (m_Person.Id ?? "").Replace("'", "''") + "' and IsRemove=1").Tables[0];
                        if (dts.Rows.Count > 0)
                        {
                            DataSet ds = B_PersonListExtend.GetList(" PId='" + (m_Person.Id ?? "").Replace("'", "''") + "'");
                            // With no extension row, a new one is created with a fresh PpId GUID
                            // and linked by PId; otherwise the first existing row is updated with
                            // the flag "是".
                            if (ds.Tables[0] == null || ds.Tables[0].Rows.Count <= 0)
                            {
                                M_PersonListExtend = new ELBELIA.Model.Pm.Tb_Pm_PersonListExtend();
                                M_PersonListExtend.BlackAddBecouse = dts.Rows[0]["Cause"].ToString();
                                M_PersonListExtend.BlacklistPerson = "是";
                                M_PersonListExtend.BlackAddTime = DateTime.Now;
                                M_PersonListExtend.BlackAddUser = Bp.LoginUserCode;
                                M_PersonListExtend.PId = m_Person.Id;
                                M_PersonListExtend.PpId = Guid.NewGuid().ToString();
                                B_PersonListExtend.Add(M_PersonListExtend);
                            }
                            else
                            {
                                M_PersonListExtend = B_PersonListExtend.GetModel(ds.Tables[0].Rows[0]["PpId"].ToString());
                                M_PersonListExtend.BlacklistPerson = "是";
                                M_PersonListExtend.BlackAddBecouse = dts.Rows[0]["Cause"].ToString();
                                M_PersonListExtend.BlackAddTime = DateTime.Now;
                                M_PersonListExtend.BlackAddUser = Bp.LoginUserCode;
                                B_PersonListExtend.Update(M_PersonListExtend);
                            }
                        }
                    }
                }

                //获取部门信息
                ELBELIA.Model.Sys.Tb_Sys_Department department = new ELBELIA.Model.Sys.Tb_Sys_Department();
                ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;
                ELBELIA.BLL.Sys.Bll_Tb_Sys_Department bll = new ELBELIA.BLL.Sys.Bll_Tb_Sys_Department();
                // Department is looked up by the change's DepCode. When it is found, its code and
                // name replace the person's; when it is not found, the person keeps the old
                // values.
                department = bll.GetModel(M_Change_1824.DepCode);
                if (department != null)
                {
                    m_Person.DepCode = department.DepCode;
                    m_Person.DepName = department.DepName;
                }


                //获取岗位信息
                ELBELIA.Model.Pm.Tb_Pm_PersonRole PersonRole = new ELBELIA.Model.Pm.Tb_Pm_PersonRole();
                ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;
                ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonRole PersonRoleBll = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonRole();
                // Role is looked up by the change's RoleCode. Code and TypeName become the
                // person's RoleCode and RoleName only when the role is found.
                PersonRole = PersonRoleBll.GetModel(M_Change_1824.RoleCode);
                if (PersonRole != null)
                {
                    m_Person.RoleCode = PersonRole.Code;
                    m_Person.RoleName = PersonRole.TypeName;
                }


                //更新职级
                String LocalMemo = m_Person.Memo;
                String LocalId = m_Person.Id;
                // ToModel copies the approved change row over the person record, which would also
                // overwrite Memo and Id. Both are read before this call and put back after it, so the
                // person's own note survives the copy and the update finds the person.
                BaseModel<ELBELIA.Model.Pm.Tb_Pm_PersonList_1824>.ToModel(ref m_Person, Row);
                m_Person.Memo = LocalMemo;
                m_Person.Id = LocalId;
                // LevelCode is set from the change's PersonLevelCode column after the overlay, so
                // it wins over whatever the overlay left there.
                m_Person.LevelCode = Row["PersonLevelCode"].ToString();

                // Writes the merged person through the _1824 BLL method.
                person.Update_1824(m_Person);

                //如果不是离职，那么就更新权限
                if (M_Change_1824.BussType != "离职审批")
                {
                    // Role rights are rebuilt from the change only for non-dimission types and
                    // only when the person has a non-blank system account. A null SysAccount makes
                    // Trim throw.
                    if (m_Person.SysAccount.Trim() != "")
                    {
                        hm_change.UpdateRole(M_Change_1824.Id);
                    }
                }

                // For a dimission, the person is reread and pushed to an external sync together
                // with a mapped department number. Failures are logged through
                // CSPerson.ErrorRecord and do not stop Complete.
                if (M_Change_1824.BussType == "离职审批" && Bp.LoginCorpID == "1824")
                {
                    try
                    {
                        ELBELIA.Model.Pm.Tb_Pm_PersonList personInfo = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
                        personInfo = person.GetModel(m_Person.Id);
                        string DepCodeAna = string.Empty;
                        if (!string.IsNullOrEmpty(personInfo.DepCode))
                        {
                            // Maps the person's department code to a number through the sync
                            // table. With no DepCode or no mapping row, an empty department number
                            // is sent.
                            string depsql = string.Format(@"SELECT * FROM Tb_Sys_Department_ZKEDepartSync
                                                                     where ERPDepCode = '{0}' ", personInfo.DepCode.Replace("'", "''"));
                            var dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(depsql).Tables[0];
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                DepCodeAna = dt.Rows[0]["ZKEDeptnumbe"].ToString();
                            }
                        }

                        CSPerson.ERPPerson_SynctoZKEco(personInfo.WorkSign, personInfo.Name, personInfo.Sex, personInfo.MobilePhone, "", DepCodeAna,"0", 0, personInfo.Id, Bp.LoginUserCode);
                    }
                    catch (Exception ex)
                    {
                        CSPerson.ErrorRecord("PmChange_Complete_离职同步", "", new Exception(ex.Message));
                    }
                }
            }
            /*--------------单独处理1824--------------*/

            else
            {

                // Base-model counterpart of the 1824 branch. It does not copy the company subject,
                // and it takes the department from SalaryDepCode.
                M_Change = hm_change.GetModel(Id);
                M_Change.ChangeState = "已审核";
                hm_change.Update(M_Change);
                //更新人员表里面的相关信息
                DataRow Row = hm_change.GetList("Id='" + (Id ?? "").Replace("'", "''") + "'").Tables[0].Rows[0];
                ELBELIA.Model.Pm.Tb_Pm_PersonList m_Person = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
                ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;
                ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList person = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
                // Person is loaded by the change's Pid through the base BLL; if GetModel returns
                // null, the first field access below throws.
                m_Person = person.GetModel(M_Change.Pid.ToString());

                if (M_Change.BussType == "入职审批" || M_Change.BussType == "返聘审批")
                {
                    //入职清空离职信息
                    if (M_Change.BussTypeChild == "入职审批")
                        m_Person.FormalDate = null;
                    m_Person.WorkDimissionDate = null;
                    m_Person.Name = m_Person.Name.Replace("(离职)", "");
                    m_Person.Name = m_Person.Name.Replace("(黑名单)", "");
                    DataTable dtblack = B_Blacklist.GetList("PersonId ='" + (m_Person.Id ?? "").Replace("'", "''") + "'").Tables[0];
                    if (dtblack.Rows.Count > 0)
                    {
                        DataSet ds = B_PersonListExtend.GetList(" PId='" + (m_Person.Id ?? "").Replace("'", "''") + "'");
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            M_PersonListExtend = B_PersonListExtend.GetModel(ds.Tables[0].Rows[0]["PpId"].ToString());
                            M_PersonListExtend.BlacklistPerson = "";
                            M_PersonListExtend.BlackAddBecouse = dtblack.Rows[0]["Cause"].ToString();
                            M_PersonListExtend.BlackAddTime = DateTime.Now;
                            M_PersonListExtend.BlackAddUser = Bp.LoginUserCode;
                            B_PersonListExtend.Update(M_PersonListExtend);
                        }
                    }
                }

                //保存离职审批
                if (M_Change.BussType == "离职审批")
                {
                    if (Bp.LoginCorpID == "1753")
                    {
                        m_Person.Name = m_Person.Name + "(离职)";
                        if (m_Person.SysAccount != "")
                        {
                            person.DeleteUserByLoginCode(m_Person.SysAccount);
                        }

                        // As in the 1824 branch, only blacklist rows with IsRemove=1 feed the
                        // extension record, and only when the corp ID is "1753".
                        DataTable dts = B_Blacklist.GetList("PersonId ='" + (m_Person.Id ?? "").Replace("'", "''") + "' and IsRemove=1").Tables[0];
                        if (dts.Rows.Count > 0)
                        {
                            DataSet ds = B_PersonListExtend.GetList(" PId='" + (m_Person.Id ?? "").Replace("'", "''") + "'");
                            if (ds.Tables[0] == null || ds.Tables[0].Rows.Count <= 0)
                            {
                                M_PersonListExtend = new ELBELIA.Model.Pm.Tb_Pm_PersonListExtend();
                                M_PersonListExtend.BlackAddBecouse = dts.Rows[0]["Cause"].ToString();
                                M_PersonListExtend.BlacklistPerson = "是";
                                M_PersonListExtend.BlackAddTime = DateTime.Now;
                                M_PersonListExtend.BlackAddUser = Bp.LoginUserCode;
                                M_PersonListExtend.PId = m_Person.Id;
                                M_PersonListExtend.PpId = Guid.NewGuid().ToString();
                                B_PersonListExtend.Add(M_PersonListExtend);
                            }
                            else
                            {
                                M_PersonListExtend = B_PersonListExtend.GetModel(ds.Tables[0].Rows[0]["PpId"].ToString());
                                M_PersonListExtend.BlacklistPerson = "是";
                                M_PersonListExtend.BlackAddBecouse = dts.Rows[0]["Cause"].ToString();
                                M_PersonListExtend.BlackAddTime = DateTime.Now;
                                M_PersonListExtend.BlackAddUser = Bp.LoginUserCode;
                                B_PersonListExtend.Update(M_PersonListExtend);
                            }
                        }
                    }
                }




                //获取部门信息
                ELBELIA.Model.Sys.Tb_Sys_Department department = new ELBELIA.Model.Sys.Tb_Sys_Department();
                ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;
                ELBELIA.BLL.Sys.Bll_Tb_Sys_Department bll = new ELBELIA.BLL.Sys.Bll_Tb_Sys_Department();
                // Department here comes from SalaryDepCode, not DepCode. A missing department
                // leaves the person's department unchanged.
                department = bll.GetModel(M_Change.SalaryDepCode);
                if (department != null)
                {
                    m_Person.DepCode = department.DepCode;
                    m_Person.DepName = department.DepName;
                }


                //获取岗位信息
                ELBELIA.Model.Pm.Tb_Pm_PersonRole PersonRole = new ELBELIA.Model.Pm.Tb_Pm_PersonRole();
                ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;
                ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonRole PersonRoleBll = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonRole();
                PersonRole = PersonRoleBll.GetModel(M_Change.RoleCode);
                if (PersonRole != null)
                {
                    m_Person.RoleCode = PersonRole.Code;
                    m_Person.RoleName = PersonRole.TypeName;
                }


                //更新职级
                String LocalMemo = m_Person.Memo;
                String LocalId = m_Person.Id;
                // ToModel copies the approved change row over the person record. Memo and Id are captured
                // before this call and restored after it, so the person's own note and key are not replaced
                // by the change's fields of the same name.
                BaseModel<ELBELIA.Model.Pm.Tb_Pm_PersonList>.ToModel(ref m_Person, Row);
                m_Person.Memo = LocalMemo;
                m_Person.Id = LocalId;
                m_Person.LevelCode = Row["PersonLevelCode"].ToString();

                // Saves the merged person through the base Update method.
                person.Update(m_Person);

                //如果不是离职，那么就更新权限
                if (M_Change.BussType != "离职审批")
                {
                    // Rights are rebuilt only for non-dimission changes on persons with a
                    // non-blank system account.
                    if (m_Person.SysAccount.Trim() != "")
                    {
                        hm_change.UpdateRole(M_Change.Id);
                    }
                }

                if (M_Change.BussType == "离职审批" && Bp.LoginCorpID == "1824")
                {
                    try
                    {
                        ELBELIA.Model.Pm.Tb_Pm_PersonList personInfo = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
                        personInfo = person.GetModel(m_Person.Id);
                        string DepCodeAna = string.Empty;
                        if (!string.IsNullOrEmpty(personInfo.DepCode))
                        {
                            string depsql = string.Format(@"SELECT * FROM Tb_Sys_Department_ZKEDepartSync
                                                                     where ERPDepCode = '{0}' ", personInfo.DepCode.Replace("'", "''"));
                            var dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(depsql).Tables[0];
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                DepCodeAna = dt.Rows[0]["ZKEDeptnumbe"].ToString();
                            }
                        }

                        CSPerson.ERPPerson_SynctoZKEco(personInfo.WorkSign, personInfo.Name, personInfo.Sex, personInfo.MobilePhone, "", DepCodeAna, "0", 0, personInfo.Id, Bp.LoginUserCode);
                    }
                    catch (Exception ex)
                    {
                        CSPerson.ErrorRecord("PmChange_Complete_离职同步", "", new Exception(ex.Message));
                    }
                }
            }
            return "true";
        }
        #endregion

        #region Cancel
        /// <summary>
        /// Marks the change "审核不通过" (not approved) through the base model for every corp. The
        /// person record is not touched. If GetModel returns null, the assignment throws.
        /// </summary>
        public override string Cancel(string Id)
        {
            ELBELIA.Model.Pm.Tb_Pm_Change M_Change = new ELBELIA.Model.Pm.Tb_Pm_Change();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_Change hm_change = new ELBELIA.BLL.Pm.Bll_Tb_Pm_Change();
            M_Change = hm_change.GetModel(Id);
            M_Change.ChangeState = "审核不通过";
            hm_change.Update(M_Change);
            return "true";
        }
        #endregion

        #region Reject
        /// <summary>
        /// Marks the change "已驳回" (rejected) in the same way as Cancel, with only the state value
        /// differing.
        /// </summary>
        public override string Reject(String Id)
        {
            ELBELIA.Model.Pm.Tb_Pm_Change M_Change = new ELBELIA.Model.Pm.Tb_Pm_Change();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_Change hm_change = new ELBELIA.BLL.Pm.Bll_Tb_Pm_Change();
            M_Change = hm_change.GetModel(Id);
            M_Change.ChangeState = "已驳回";
            hm_change.Update(M_Change);
            return "true";
        }
        #endregion

        #region 自定义

        #region 获取人事变更记录
        /// <summary>
        /// Filters by the row's Pid, escaped through AppGlobal.ChkStr, and pages with the row's
        /// page and rows values, e.g. page 2 and rows 20 give PageIndex 2 and PageSize 20. Results
        /// are sorted by checkid with Sort 1 and returned as EasyUI grid JSON.
        /// </summary>
        public String GetChangeList(DataRow Row)
        {
            int PageCount;
            int Counts;
            string StrCondition = " AND Pid='" + AppGlobal.ChkStr(Row["Pid"].ToString()) + "'";
            DataSet ds = GetChangeList(out PageCount, out Counts, StrCondition, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "  checkid  ", 1);
            string myResult = JSONHelper.ToEasyUiGrid(ds);
            return myResult;
        }
        #endregion

        #region 删除人员变更
        /// <summary>
        /// 删除人员变更记录
        /// </summary>
        /// <param name="Id">编号</param>
        public void DelPmChange(string Id)
        {
            // Id is sent as a VarChar(36) parameter to Proc_Pm_Change_DelChange. 36 is the length
            // of a GUID in its default string form.
            SqlParameter[] PmPram ={ new SqlParameter("@Id",SqlDbType.VarChar,36)};
            PmPram[0].Value = Id;
            DbHelperSQLP db = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            db.RunProcedure("Proc_Pm_Change_DelChange", PmPram);
        }
        #endregion

        #region 获取人员变更列表
        /// <summary>
        /// 获取人员变更列表
        /// </summary>
        /// <param name="StrCondition"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="SortField"></param>
        /// <param name="Sort"></param>
        public DataSet GetChangeList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            // Runs the shared paging procedure over View_Tb_Pm_Change_Filter. The procedure fills
            // PageCount and Counts through output parameters, which are read only after
            // RunProcedure returns.
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] commParms = {   new SqlParameter("@FldName", SqlDbType.VarChar, 255),
										   new SqlParameter("@PageSize", SqlDbType.Int),
                                           new SqlParameter("@PageIndex", SqlDbType.Int),
										   new SqlParameter("@FldSort", SqlDbType.VarChar, 1000),
										   new SqlParameter("@Sort", SqlDbType.Int),
                                           new SqlParameter("@StrCondition", SqlDbType.VarChar, 8000),
                                           new SqlParameter("@Id", SqlDbType.VarChar,50),
										   new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,String.Empty,DataRowVersion.Default,null),
                                           new SqlParameter("@Counts", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,String.Empty,DataRowVersion.Default,null)
            };
            commParms[0].Value = "*";
            commParms[1].Value = PageSize;
            commParms[2].Value = PageIndex;
            commParms[3].Value = SortField;
            commParms[4].Value = Sort;
            // StrCondition is appended after "WHERE 1=1", so it must be empty or start with AND.
            // Its values are placed into the SQL text as they stand, so callers escape them first,
            // as GetChangeList(DataRow) does with ChkStr.
            commParms[5].Value = "SELECT * FROM View_Tb_Pm_Change_Filter WHERE 1=1 " + StrCondition;
            // @Id receives the column name "Id", not a record key.
            commParms[6].Value = "Id";

            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_System_TurnPage", commParms, "RetDataSet");
            // Output parameters are converted with Convert.ToInt32, so a DBNull value left by the
            // procedure throws InvalidCastException.
            PageCount = Convert.ToInt32(commParms[7].Value);
            Counts = Convert.ToInt32(commParms[8].Value);
            return ds;
        }
        #endregion

        #endregion
    }
}
