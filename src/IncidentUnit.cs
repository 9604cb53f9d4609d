/*
 * Handles three incident operations on the first row of the passed table: saving a follow-up
 * coordination record, adding a content phrase, and deleting a phrase by ID. Each branch returns
 * "true" on success and "false" on any exception, and unknown operation names return an empty
 * string.
 */
using System;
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
    public class IncidentUnit : PubInfo
    {

        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns> 
        public override string Operate(string OpType, DataTable Data)
        {
            string RetStr = string.Empty;

            switch (OpType)
            {

                case "IncidentFollow":
                    try
                    {

                        // A non-empty CommID column in the data overrides the login community.
                        // StrToInt then converts whichever value was chosen.
                        var commid = Bp.LoginCommID;
                        if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(Data.Rows[0]["CommID"].ToString()))
                        {
                            commid = Data.Rows[0]["CommID"].ToString();
                        }
                        // The row is mapped onto the record first, so the CommID and IsDelete
                        // assignments after it override anything the row carried.
                        TbHSPRIncidentCoordinate model = BaseModel<TbHSPRIncidentCoordinate>.ToModel(Data.Rows[0]);
                        model.CommID = AppGlobal.StrToInt(commid);
                        model.IsDelete = 0;
                       
                        TWBusinRule objRepair = new TWBusinRule(Bp.LoginSQLConnStr);
                        objRepair.HSPR_IncidentCoordinate_Insert(ref model);
                        RetStr = "true";
                    }
                    catch
                    {
                        RetStr = "false";
                    }
                    break;
                case "IncidentContentAdd":
                    try
                    {
                        TbHSPRIncidentPhrases model = BaseModel<TbHSPRIncidentPhrases>.ToModel(Data.Rows[0]);
                        // Phrases always take the login community; there is no CommID override as
                        // in IncidentFollow.
                        model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        // A 250-character text keeps only characters 0 to 199. A null PhrasesCom
                        // throws here, and the branch returns "false".
                        model.PhrasesCom = model.PhrasesCom.Length > 200 ? model.PhrasesCom.Substring(0, 200) : model.PhrasesCom;
                        TWBusinRule objIncidentContent = new TWBusinRule(Bp.LoginSQLConnStr);
                        objIncidentContent.HSPR_IncidentPhrases_Insert(ref model);
                        RetStr = "true";
                    }
                    catch
                    {
                        RetStr = "false";
                    }
                    break;
                case "IncidentContentDelete":
                    
                    try
                    {
                        
                        TWBusinRule objBusinData = new TWBusinRule(Bp.LoginSQLConnStr);
                        // The phrase ID comes from the IncidentContentID column.
                        objBusinData.HSPR_IncidentPhrases_Delete(AppGlobal.StrToLong(Data.Rows[0]["IncidentContentID"].ToString()));

                        RetStr = "true";
                    }
                    catch
                    {
                        RetStr = "false";
                    }
                    break;
                default :
                   break;
            }
            return RetStr;
        }

        
    }
}
