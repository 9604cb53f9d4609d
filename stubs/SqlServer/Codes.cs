// Part of SQL Server's stand-in: the plain work of the stored procedures that give a new code or check one, as their
// callers in src show it: the next sort code under a code in the department, management-type and contract-type trees
// (4 digits a level) and the removal of a branch (IsDelete 1); the next user code, order number, incident number and
// room state; whether another user holds a login code or employee number. Run answers null for any other procedure.
using System;
using System.Collections.Generic;

namespace SqlServer
{
    /// <summary>Runs the procedures that give or check a code.</summary>
    internal static class Codes
    {
        /// <summary>Each procedure's SQLite text, on the parameters its callers send.</summary>
        static readonly Dictionary<string, string> Sql = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Proc_Tb_Department_GetDepCode", Next("Tb_Sys_Department", "SortDepCode") },
            { "Proc_Department_DelDepCode", Remove("Tb_Sys_Department", "SortDepCode") },
            { "Proc_Management_GetTypeCode", Next("Tb_Management_Type", "SortCode") },
            { "Proc_Management_DelTypeCode", Remove("Tb_Management_Type", "SortCode") },
            { "Proc_CostBudget_GetContractCode", Next("Tb_CostBudget_ContractType", "SortCode") },
            { "Proc_CostBudget_DelContractCode", Remove("Tb_CostBudget_ContractType", "SortCode") },
            { "Proc_Sys_User_GetMaxNum", "SELECT " + Above("UserCode") + " AS UserCode FROM Tb_Sys_User WHERE " + Numeric("UserCode") },
            { "Proc_Sys_User_CheckLoginCode", Taken("LoginCode", "@Code", "@OldLoginCode") },
            { "Proc_Sys_User_CheckEmployeeCode", Taken("EmployeeCode", "@EmployeeCode", "@OldEmployeeCode") },
            { "Proc_Management_GetOrderSign", "SELECT " + Above("OrderNum") + " AS TempID FROM Tb_Management_Order WHERE CommID = @CommID AND " + Numeric("OrderNum") },
            { "Proc_HSPR_RoomState_GetMaxNum", "SELECT IFNULL(MAX(RoomState), 0) + 1 AS RoomState FROM Tb_HSPR_RoomState" },
            { "Proc_Incident_GetReceptionSign", "SELECT @Num AS Num" },
        };

        /// <summary>The incident numbers given so far, by kind and community (while the stand-in runs).</summary>
        static readonly Dictionary<string, int> Signs = new Dictionary<string, int>();

        /// <summary>The answer of a procedure that gives or checks a code (args: the named parameters, with the '@');
        /// null for any other procedure.</summary>
        public static ProcAnswer Run(Database db, string name, IList<KeyValuePair<string, object>> args)
        {
            string sql;
            if (!Sql.TryGetValue(name, out sql))
                return null;
            if (name.Equals("Proc_Incident_GetReceptionSign", StringComparison.OrdinalIgnoreCase))
            {
                string kind = Procedures.Text(args, "@SignType") + "/" + Procedures.Text(args, "@CommID");
                int num;
                lock (Signs)
                {
                    Signs.TryGetValue(kind, out num);
                    Signs[kind] = ++num;
                }
                args = new[] { new KeyValuePair<string, object>("@Num", num) };
            }
            Result result = db.RunSqlite(sql, args)[0];
            var answer = new ProcAnswer { RowsAffected = result.RowsAffected };
            if (result.Table != null)
                answer.Tables.Add(result.Table);
            return answer;
        }

        /// <summary>@Code and the next free 4-digit level among the codes just under it.</summary>
        static string Next(string table, string column)
        {
            return "SELECT @Code || substr('000' || (IFNULL(MAX(CAST(substr(" + column + ", length(@Code) + 1) AS INTEGER)), 0) + 1), -4) AS SortCode FROM "
                + table + " WHERE length(" + column + ") = length(@Code) + 4 AND substr(" + column + ", 1, length(@Code)) = @Code";
        }

        /// <summary>The row of code @Code and those under it leave the lists.</summary>
        static string Remove(string table, string column)
        {
            return "UPDATE " + table + " SET IsDelete = 1 WHERE @Code <> '' AND substr(" + column + ", 1, length(@Code)) = @Code";
        }

        /// <summary>A user who isn't deleted holds the code, and it isn't the one the user had.</summary>
        static string Taken(string column, string code, string old)
        {
            return "SELECT UserCode FROM Tb_Sys_User WHERE " + column + " = " + code + " AND " + code + " <> '' AND " + code
                + " <> IFNULL(" + old + ", '') AND IFNULL(IsDelete, 0) = 0";
        }

        /// <summary>One above the largest number in the column (1 when none).</summary>
        static string Above(string column)
        {
            return "IFNULL(MAX(CAST(" + column + " AS INTEGER)), 0) + 1";
        }

        /// <summary>The column holds digits only.</summary>
        static string Numeric(string column)
        {
            return column + " <> '' AND " + column + " NOT GLOB '*[^0-9]*'";
        }
    }
}
