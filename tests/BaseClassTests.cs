/*
 * Checks how requests reach the BaseClass handlers and how the shared list, get, delete and save
 * operations behave. Each test sends a query string naming Class and Command through Site.Call,
 * then compares the answer and the SQL lines it logs. In the log, paged reads appear as a call to
 * Proc_System_TurnPage, parameterised commands as EXEC lines with their parameters after a bar,
 * and plain text as BATCH lines. The signed-in user appears in the SQL as admin.
 */
using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The BaseClass handlers (Emergency_*, Empower_*, Key_*): the operation names a public method taking the request row.
    /// </summary>
    public class BaseClassTests
    {
        /// <summary>
        /// Fixed start of every paged query line; each test appends the page size, index, sort and
        /// condition that follow it.
        /// </summary>
        const string TurnPage = "RPC Proc_System_TurnPage @FldName=N'*', ";

        [Fact]
        public void UnknownOperationAnswersEmptyAndSendsNothing()
        {
            string[] sql;
            // Each query fails the method lookup for a different reason, and the loop checks that
            // none of them reaches the database.
            foreach (string q in new[] { "Class=Key_Area&Command=Nothing", "Class=Key_Area&Command=ToString", "Class=Empower_Utils&Command=GetTreeDepartment&id=1" })
            {
                Assert.Equal("", Site.Call(q, out sql));   // no such public method taking the row (ToString takes none, GetTreeDepartment is private)
                Assert.Empty(sql);
            }
        }

        [Fact]
        public void OperationReachesTheHandlersOverride()
        {
            string[] sql;
            // Key_Dictionary overrides the shared Del. It looks for undeleted keys whose KeyTypeID
            // is one of the ids in idList, and the shared soft-delete UPDATE, recognisable by its
            // DelUserId parameter, must not run.
            Site.Call("Class=Key_Dictionary&Command=Del&idList=a,b", out sql);
            Assert.Contains(sql, l => l.Contains("FROM Tb_Key_KeyInfo WHERE ISNULL(IsDelete,0)=0 AND KeyTypeID IN('a','b')"));
            Assert.DoesNotContain(sql, l => l.Contains("DelUserId=@p0"));
        }

        [Fact]
        public void SharedListPagesTheTableViewWithTheRequestsPage()
        {
            string[] sql;
            // page=2 and rows=5 become @PageIndex=2 and @PageSize=5. CommID is matched exactly,
            // RoleName with LIKE, and only undeleted rows are kept.
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Key_Area&Command=GetList&CommID=3&RoleName=A&page=2&rows=5", out sql));
            Assert.Equal(TurnPage + "@PageSize=5, @PageIndex=2, @FldSort=N'ID', @Sort=0, @StrCondition=N'SELECT * FROM View_Key_Area WHERE 1=1  AND [CommID] = ''3'' AND [RoleName] LIKE ''%A%''  AND ISNULL(IsDelete,0)=0 ', @Id=N'ID', @PageCount=NULL OUTPUT, @Counts=NULL OUTPUT", Assert.Single(sql));

            // With no page or rows in the request, the pager falls back to size 10 and page 1.
            Site.Call("Class=Key_Area&Command=GetList", out sql);
            Assert.StartsWith(TurnPage + "@PageSize=10, @PageIndex=1, ", Assert.Single(sql));
        }

        [Fact]
        public void SharedListDataTableAnswersAllRowsOfTheView()
        {
            string[] sql;
            // The data-table form is unpaged: one BATCH select of the whole relation table with no
            // filter, answered as a JSON array, which is empty here.
            Assert.Equal("[]", Site.Call("Class=Key_KeyInfo&Command=GetListRelationDataTable", out sql));
            Assert.Equal("BATCH SELECT * FROM Tb_Dictionary_Relation WHERE 1=1", Assert.Single(sql));
        }

        [Fact]
        public void SharedGetReadsOneRowByKey()
        {
            string[] sql;
            // The key is sent as a parameter, so the quote in r'1 stays data; the log shows it
            // doubled as N'r''1'. When no row matches, the answer is an empty object.
            Assert.Equal("{}", Site.Call("Class=Key_Record&Command=GetModel&ID=r'1", out sql));
            Assert.Equal("EXEC SELECT * FROM View_Tb_Key_Record WHERE [ID] = @p0 | @p0=N'r''1'", Assert.Single(sql));
        }

        [Fact]
        public void SharedDeleteMarksTheRowsDeleted()
        {
            string[] sql;
            // idList is split on commas into one parameter per id: a becomes @p1 and b' becomes
            // @p2, after @p0 for the signed-in user. The rows are only flagged IsDelete=1 with the
            // deleting user and time, not removed.
            string answer = Site.Call("Class=Key_Area&Command=Del&idList=a,b'", out sql);
            Assert.Equal("{\"result\":false,\"errType\":0,\"msg\":null,\"data\":null}", answer);   // no area has these keys
            Assert.Equal("EXEC UPDATE Tb_Key_Area SET IsDelete=1,DelUserId=@p0,DelTime=GETDATE() WHERE [ID] IN (@p1,@p2) | @p0=N'admin', @p1=N'a', @p2=N'b'''", Assert.Single(sql));

            // An empty idList is refused with the prompt text before any SQL is sent.
            Assert.Contains("请选择要删除的数据!", Site.Call("Class=Key_Area&Command=Del&idList=", out sql));
            Assert.Empty(sql);
        }

        [Fact]
        public void SharedSaveChecksTheTimeStampInTheTableView()
        {
            string[] sql;
            // An edit first looks up its LongTimeStamp in the table view. With no matching row the
            // save stops there, so the lookup is the only logged line and no UPDATE follows.
            string answer = Site.Call("Class=Key_Area&Command=Save&OpType=Edit&ID=x1&RoleName=R&LongTimeStamp=123", out sql);
            Assert.Contains("当前数据已被其他用户修改!", answer);   // no area has that time stamp
            Assert.Equal("BATCH SELECT LongTimeStamp FROM View_Key_Area WHERE LongTimeStamp=123", Assert.Single(sql));
        }

        // ---- one job each ----

        [Fact]
        public void Key_Area_SaveInsertsTheArea()
        {
            string[] sql;
            // An add generates the ID itself and stamps AddUserId with the signed-in user. CommID
            // goes in unquoted as a number, while Tel stays text as N'1'.
            Assert.Contains("\"result\":true", Site.Call("Class=Key_Area&Command=Save&OpType=Add&CommID=3&RoleName=R&Tel=1", out sql));
            string insert = Assert.Single(sql);
            Assert.StartsWith("BATCH INSERT INTO Tb_Key_Area ([ID],[CommID],[RoleName],[Tel],[AddUserId],[AddTime]) VALUES (N'", insert);
            Assert.Contains(",3,N'R',N'1',N'admin',", insert);
            // Splitting the insert on quotes makes element 1 the generated ID, the first quoted
            // value after VALUES (N'. Reading it back through GetModel proves the row was stored.
            Assert.Contains("\"CommID\":3,\"RoleName\":\"R\"", Site.Call("Class=Key_Area&Command=GetModel&ID=" + insert.Split('\'')[1]));
        }

        [Fact]
        public void Key_Dictionary_GetListPagesTheTypeBySort()
        {
            string[] sql;
            // Unlike the shared list, this reads the table itself and sorts by Sort rather than
            // ID. DType is matched exactly and Name with LIKE.
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Key_Dictionary&Command=GetList&DType=T&Name=n&page=1&rows=10", out sql));
            string page = Assert.Single(sql);
            Assert.Contains("@FldSort=N'Sort', @Sort=0, @StrCondition=N'SELECT * FROM Tb_Key_Dictionary WHERE 1=1  AND [DType] = ''T'' AND [Name] LIKE ''%n%''", page);
        }

        [Fact]
        public void Key_KeyInfo_GetListPagesTheKeys()
        {
            string[] sql;
            // StartRegisterDate becomes a lower bound on RegisterDate with 00:00:00 added, so
            // 2024-01-01 keeps rows from the start of that day.
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Key_KeyInfo&Command=GetList&CommID=3&KeyCode=K&StartRegisterDate=2024-01-01&page=1&rows=10", out sql));
            Assert.Contains("FROM View_Tb_Key_KeyInfo WHERE 1=1  AND [CommID] = ''3'' AND [KeyCode] LIKE ''%K%'' AND [RegisterDate] >= ''2024-01-01 00:00:00''", Assert.Single(sql));
        }

        [Fact]
        public void Key_Record_SaveRecordsTheLoanAndMarksTheKey()
        {
            string[] sql;
            // This record type produces a single batch: the record insert first, then the update
            // of the key's State, so both changes are sent together.
            Site.Call("Class=Key_Record&Command=Save&OpType=Add&KeyInfoID=k1&Type=借出", out sql);
            string batch = Assert.Single(sql);
            Assert.StartsWith("BATCH INSERT INTO Tb_Key_Record ([ID],[KeyInfoID],[Type],", batch);
            Assert.EndsWith("UPDATE Tb_Key_KeyInfo SET [State] = N'已借出' WHERE [ID] = N'k1';", batch);
        }

        [Fact]
        public void Emergency_File_GetListDataTableListsTheFiles()
        {
            string[] sql;
            // The file list filters on KeyID and drops deleted rows. Outside a paged call the
            // value keeps single quotes rather than doubled ones.
            Assert.Equal("[]", Site.Call("Class=Emergency_File&Command=GetListDataTable&KeyID=k1", out sql));
            Assert.Equal("BATCH SELECT * FROM Tb_Emergency_File WHERE 1=1  AND [KeyID] = 'k1'  AND ISNULL(IsDelete,0)=0", Assert.Single(sql));
        }

        [Fact]
        public void Emergency_Organization_GetTreeListReadsTheView()
        {
            string[] sql;
            // The tree answer carries the level and row counts as strings next to Data; with no
            // rows, both are "0".
            Assert.Equal("{\"LevelCount\":\"0\",\"RowsCount\":\"0\",\"Data\":[]}", Site.Call("Class=Emergency_Organization&Command=GetTreeList&CommID=3", out sql));
            Assert.Equal("BATCH SELECT  * FROM View_Tb_Emergency_Organization WHERE 1=1  AND [CommID] = '3'  AND ISNULL(IsDelete,0)=0", Assert.Single(sql));
        }

        [Fact]
        public void Emergency_Practice_GetListPagesTheDrills()
        {
            string[] sql;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Emergency_Practice&Command=GetList&CommID=3&DutyUserName=w&page=1&rows=10", out sql));
            Assert.Contains("FROM View_Tb_Emergency_Practice WHERE 1=1  AND [CommID] = ''3'' AND [DutyUserName] LIKE ''%w%''", Assert.Single(sql));
        }

        [Fact]
        public void Empower_Module_GetListBuildsTheRolesModuleTree()
        {
            string[] sql;
            // hdRoleValue holds role pairs split by |, and only the part before each comma is
            // kept, so R1,x|R2,y gives @RoleCode=N'R1,R2'. Several lines are logged, so the tree
            // call is taken as the last one.
            Assert.Equal("[]", Site.Call("Class=Empower_Module&Command=GetList&hdRoleValue=R1,x|R2,y", out sql));
            Assert.Equal("RPC Proc_Tb_Sys_PowerNodeRole_BuildRoleView @SQLEx=N' and (PNodeCode like ''0109%'' or PNodeCode=''01'')', @RoleCode=N'R1,R2'", sql.Last());
        }

        [Fact]
        public void Empower_Operate_GetListBuildsTheRolesFunctionTree()
        {
            string[] sql;
            // With a single pair the role list is just R1, and the function-tree procedure gets an
            // empty extra filter.
            Assert.Equal("[]", Site.Call("Class=Empower_Operate&Command=GetList&hdRoleValue=R1,x", out sql));
            Assert.Equal("RPC Proc_Tb_Sys_Function @SQLEx=N'', @RoleCode=N'R1'", Assert.Single(sql));
        }

        [Fact]
        public void Empower_Organ_GetListBuildsTheRolesDepartmentTree()
        {
            string[] sql;
            // Roles are parsed the same way as for the module tree, and the department procedure
            // receives an empty @SqlWhere.
            Assert.Equal("[]", Site.Call("Class=Empower_Organ&Command=GetList&hdRoleValue=R1,x|R2,y", out sql));
            Assert.Equal("RPC Proc_Department_Role_Filter @SqlWhere=N'', @RoleCode=N'R1,R2'", Assert.Single(sql));
        }

        [Fact]
        public void Empower_Project_GetListBuildsTheRolesProjectTree()
        {
            string[] sql;
            Assert.Equal("[]", Site.Call("Class=Empower_Project&Command=GetList&hdRoleValue=R1,x", out sql));
            Assert.Equal("RPC Proc_Tb_Sys_RoleData_BuildRoleView @SQLEx=N'', @RoleCode=N'R1'", Assert.Single(sql));
        }

        [Fact]
        public void Empower_Utils_GetListRoleDataPagesTheRoles()
        {
            string[] sql;
            // An empty DepCode adds no condition, leaving only the RoleName LIKE. Roles are sorted
            // on RoleCode with @Sort=1, and there is no IsDelete filter.
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Empower_Utils&Command=GetListRoleData&DepCode=&RoleName=adm&page=1&rows=10", out sql));
            Assert.Equal(TurnPage + "@PageSize=10, @PageIndex=1, @FldSort=N'RoleCode', @Sort=1, @StrCondition=N'SELECT * FROM View_Tb_Sys_Role WHERE 1=1  AND [RoleName] LIKE ''%adm%''', @Id=N'RoleCode', @PageCount=NULL OUTPUT, @Counts=NULL OUTPUT", Assert.Single(sql));
        }
    }
}
