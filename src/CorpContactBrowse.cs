/*
 * Adds, updates or deletes a company contact record chosen by OpType. add and update map the first
 * row to TbCorpContact stamped with the login corp, and delete uses the row's ContractID. Every
 * outcome is reported only as "true" or "false".
 */
using System;
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 公司联系方式类
    /// </summary>
    public class CorpContactBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string S = "";
            DataSet DS = new DataSet();
            DataRow DR = Data.Rows[0];
            System.Text.StringBuilder SQL_Str = new System.Text.StringBuilder();

            string ContractID = "";
            // ContractID is read only when the column exists and is used only by delete.
            if ((Data.Columns.Contains("ContractID")))
            {
                ContractID = DR["ContractID"].ToString();
            }

            //'联系方式数据类型实例化

            DBComTables.Corp.TbCorpContact _TbCorpContact = new DBComTables.Corp.TbCorpContact();

            // The model is filled from the row only for add and update, and CorpID always comes
            // from Bp.LoginCorpID instead of the row.
            if (OpType == "add" | OpType == "update")
            {
                _TbCorpContact = BaseModel<DBComTables.Corp.TbCorpContact>.ToModel(DR);
                _TbCorpContact.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            }

            switch (OpType)
            {
                case "add":
                    try
                    {
                        // These calls build TWBusinRule without the Bp.LoginSQLConnStr that the
                        // community classes pass. Any exception becomes "false" with no detail.
                        new BusinessRule.TWBusinRule().Corp_Contact_Insert(ref _TbCorpContact);
                        S = "true";
                    }
                    catch
                    {
                        S = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_Contact_Update(ref _TbCorpContact);
                        S = "true";
                    }
                    catch
                    {
                        S = "false";
                    }

                    break;
                case "delete":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_Contact_Delete(AppGlobal.StrToInt(ContractID));
                        S = "true";
                    }
                    catch
                    {
                        S = "false";
                    }


                    break;


            }
            // An OpType other than add, update or delete returns an empty string.
            return S;
        }
    }
}
