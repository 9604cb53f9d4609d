/*
 * Exercises the User commands: list paging and filters, adding, editing and deleting roles, saving
 * users, password changes and the first-login flag. Each test does one of two things. Some read
 * the SQL text the call logged. Others seed tables first and then query them to see what was
 * stored. Values for the signed-in user, such as LoginUserCode and LoginSignCode, are passed as an
 * extra argument wherever the command needs to know who is acting.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UserTests
    {
        [Fact]
        public void UserListPagesTheUsersOfTheDepartmentByName()
        {
            string[] sql;
            string answer = Site.Call("Class=User&Command=UserList&DepCode=0102&UserName=Lee&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_Sys_User_Filter WHERE"));
            // DepCode is matched as a prefix of the sort code, so 0102 also takes codes such as
            // 010201. UserName is matched anywhere in the name. ISNULL turns a null SortDepCode
            // into an empty string before the match.
            Assert.Contains("ISNULL(SortDepCode,'''') like ''0102%''", page);
            Assert.Contains("UserName like ''%Lee%''", page);
        }

        [Fact]
        public void SaveUserRoleAddsAndEditsTheRoleAndDelUserRoleRemovesIt()
        {
            string[] sql;
            // An empty UserRoleCode makes SaveUserRole insert a new row, and the code it generates
            // is then read back from RoleList.
            Assert.Equal("true", Site.Call("Class=User&Command=SaveUserRole&UserRoleCode=&UserCode=h26user&RoleCode=01", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            string list = Site.Call("Class=User&Command=RoleList&UserCode=h26user");
            Assert.Contains("\"RoleCode\":\"01\"", list);
            // The code is taken as a 36-character hex-and-dash value, the text form of a GUID.
            // Passing it back makes the next save an edit of that same row rather than a new
            // insert.
            string code = System.Text.RegularExpressions.Regex.Match(list, "\"UserRoleCode\":\"([0-9a-f-]{36})\"").Groups[1].Value;
            Assert.Equal("true", Site.Call("Class=User&Command=SaveUserRole&UserRoleCode=" + code + "&UserCode=h26user&RoleCode=02"));
            Assert.Contains("\"RoleCode\":\"02\"", Site.Call("Class=User&Command=RoleList&UserCode=h26user"));
            Assert.Equal("true", Site.Call("Class=User&Command=DelUserRole&UserRoleCode=" + code));
            // After the delete the user has no role rows left, so the list total is zero.
            Assert.StartsWith("{\"total\":0,", Site.Call("Class=User&Command=RoleList&UserCode=h26user"));
        }

        [Fact]
        public void SaveUserEditKeepsTheOldPasswordAndTheUsersCommunities()
        {
            string[] sql;
            // An edit that carries LoginPwd is expected to log both a history insert and a
            // subsidiary insert, and every logged statement must have run.
            Site.Call("Class=User&Command=SaveUser&OpType=edit&UserCode=h25user&UserName=H25&LoginCode=h25login&OldLoginCode=h25login&EmployeeCode=&OldEmployeeCode=&LoginPwd=h25pwd&CommIDs=3&UserRoleList=[]", out sql);
            Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_UserEditHistory"));
            Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_UserSubsidiary"));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        // the old password goes to the history before the change
        [Fact]
        public void ChangePasswordKeepsTheOldPassword()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_User (UserCode, PassWord, IsDelete) VALUES (@c, @p, 0)",
                new System.Data.SqlClient.SqlParameter("@c", "r2user"), new System.Data.SqlClient.SqlParameter("@p", "r2old")));
            string[] sql;
            // ChangePassword takes the user from the LoginUserCode sign-in value, not from the
            // query. An empty answer means the change succeeded.
            Assert.Equal("", Site.Call("Class=User&Command=ChangePassword&OldPWD=r2old&NewPWD=r2new", out sql, "LoginUserCode=r2user"));
            // The history row holds the password stored before the change, r2old, not the new one.
            Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_UserEditHistory values('r2user','r2old'"));
            Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_UserSubsidiary values('r2user'"));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        // the chat room is given the user's name to show, never the password
        [Fact]
        public void GetUserCodeAnswersTheNameNotThePassword()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_User (UserCode, UserName, PassWord, IsDelete) VALUES ('r4user', 'Zhou', 'r4secret', 0)"));
            // The answer is only the UserName column, and the seeded password r4secret must not
            // come back.
            Assert.Equal("Zhou", Site.Call("Class=User&Command=GetUserCode&UserCode=r4user"));
        }

        // each new user gets the next user code; a login code another user holds is refused
        [Fact]
        public void SaveUserAddGivesTheNextUserCodeAndRefusesATakenLoginCode()
        {
            const string add = "Class=User&Command=SaveUser&OpType=add&UserCode=&UserName=Codes&OldLoginCode=&EmployeeCode=&OldEmployeeCode=&LoginPwd=p&CommIDs=3&UserRoleList=[]&LoginCode=";
            // Two adds with different login codes must both give numeric user codes, and the two
            // codes must differ.
            string first = Site.Call(add + "codes1login"), second = Site.Call(add + "codes2login");
            Assert.Matches("^[0-9]+$", first);
            Assert.Matches("^[0-9]+$", second);
            Assert.NotEqual(first, second);
            // Sending the first login code again is refused with an answer that begins with false
            // and a colon, followed by the message text.
            Assert.Equal("false:此登录帐号已经重复,请重新输入登录帐号!", Site.Call(add + "codes1login"));
        }

        // an edit without a new password saves the user and the communities and keeps the stored password and other fields
        [Fact]
        public void SaveUserEditWithoutANewPasswordSavesTheUserAndKeepsThePassword()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_User (UserCode, UserName, LoginCode, PassWord, HeadImg, IsDelete) VALUES ('m26user', 'Old', 'm26login', 'm26pwd', 'm26.png', 0)"));
            // Both an empty LoginPwd and one equal to the stored password count as no new
            // password. The name changes on each pass so that each save can be seen to take
            // effect.
            foreach (string given in new[] { "", "m26pwd" })
            {
                string[] sql;
                Assert.Equal("m26user", Site.Call("Class=User&Command=SaveUser&OpType=edit&UserCode=m26user&UserName=New" + given + "&LoginCode=m26login&OldLoginCode=m26login&EmployeeCode=&OldEmployeeCode=&LoginPwd=" + given + "&CommIDs=3&UserRoleList=[]", out sql));
                // With no new password no history row is written, but the community rows are still
                // rewritten from CommIDs.
                Assert.DoesNotContain(sql, l => l.Contains("insert into Tb_Sys_UserEditHistory"));
                Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_UserCommunity select 'm26user'"));
                System.Data.DataRow row = null;
                Site.Sql(() => row = Site.Db().Query("SELECT * FROM Tb_Sys_User WHERE UserCode='m26user'").Tables[0].Rows[0]);
                Assert.Equal("New" + given, row["UserName"].ToString());
                Assert.Equal("m26pwd", row["PassWord"].ToString());
                // HeadImg is not in the request, so this checks that the edit leaves fields it was
                // not given as they were.
                Assert.Equal("m26.png", row["HeadImg"].ToString());
            }
        }

        // an edit with a new password records the stored old one
        [Fact]
        public void SaveUserNewPasswordRecordsTheStoredOldOne()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_User (UserCode, UserName, LoginCode, PassWord, IsDelete) VALUES ('m30user', 'M30', 'm30login', 'm30old', 0)"));
            string[] sql;
            Assert.Equal("m30user", Site.Call("Class=User&Command=SaveUser&OpType=edit&UserCode=m30user&UserName=M30&LoginCode=m30login&OldLoginCode=m30login&EmployeeCode=&OldEmployeeCode=&LoginPwd=m30new&CommIDs=3&UserRoleList=[]", out sql));
            // The old value comes from the stored row, m30old, and not from anything in the
            // request.
            Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_UserEditHistory values('m30user','m30old'"));
        }

        // an admin's password reset clears the edited user's failed sign-ins, not the admin's
        [Fact]
        public void SaveUserNewPasswordUnlocksTheEditedUser()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_User (UserCode, UserName, LoginCode, PassWord, IsDelete) VALUES ('m34user', 'M34', 'm34login', 'm34old', 0);"
                + "INSERT INTO Tb_Sys_UserSubsidiary (UserCode, TermTime, IsDisable) VALUES ('m34user', '2020-01-01', 1);"
                + "INSERT INTO Tb_Sys_UserLogPswError (LoginUserCode) VALUES ('m34login'); INSERT INTO Tb_Sys_UserLogPswError (LoginUserCode) VALUES ('m34admin')"));
            Site.Call("Class=User&Command=SaveUser&OpType=edit&UserCode=m34user&UserName=M34&LoginCode=m34login&OldLoginCode=m34login&EmployeeCode=&OldEmployeeCode=&LoginPwd=m34new&CommIDs=3&UserRoleList=[]",
                Site.SignIn + ";LoginSignCode=m34admin");
            object left = null;
            Site.Sql(() => left = Site.Db().GetSingle("SELECT group_concat(LoginUserCode) FROM Tb_Sys_UserLogPswError WHERE LoginUserCode LIKE 'm34%'"));
            // Only the error row of the edited login m34login is removed. The concatenation of the
            // rows that are left must therefore be just the admin's code.
            Assert.Equal("m34admin", left.ToString());
        }

        // a property account's first password change clears the signed-in user's first-login flag
        [Fact]
        public void FirstLoginChangePasswordOfAPropertyAccountClearsTheFirstLoginFlag()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_User (UserCode, LoginCode, PassWord, IsFirstLogin, IsDelete) VALUES ('m33user', 'm33login', 'x', 0, 0);"
                + "INSERT INTO Tb_System_Corp (CorpID, IsDelete, LoginCode, LoginPassWD, RegType) VALUES (33033, 0, 'm33corp', 'm33old', 1)"));
            // The old password is checked against the corp row picked by LoginSysCode (m33corp,
            // with m33old). The flag, however, changes on the user named by LoginUserCode, where
            // IsFirstLogin goes from 0 to 1.
            Assert.Equal("", Site.Call("Class=User&Command=FirstLoginChangePassword&OldPWD=m33old&NewPWD=m33new", "LoginUserCode=m33user;LoginSysCode=m33corp"));
            object flag = null;
            Site.Sql(() => flag = Site.Db().GetSingle("SELECT IsFirstLogin FROM Tb_Sys_User WHERE UserCode='m33user'"));
            Assert.Equal("1", flag.ToString());
        }

        // an unchecked mobile box filters nothing; a checked one keeps the mobile users
        [Fact]
        public void KeeperListFiltersMobileUsersOnlyWhenAsked()
        {
            string[] sql;
            // An empty CkMobile must leave the isMobile condition out completely rather than
            // filter on zero.
            Site.Call("Class=User&Command=KeeperList&DepCode=all&CkMobile=&page=1&rows=10", out sql);
            Assert.DoesNotContain(sql, l => l.Contains("isMobile,0) = 1"));
            Site.Call("Class=User&Command=KeeperList&DepCode=all&CkMobile=1&page=1&rows=10", out sql);
            Assert.Contains(sql, l => l.Contains("isMobile,0) = 1"));
        }

        [Fact]
        public void UserListsFilterMobileUsersOnlyWhenAsked()
        {
            // The same CkMobile rule must hold for all three list commands, and each is sent the
            // same full set of filter fields.
            foreach (string command in new[] { "UserList", "UserList_Role", "QYUserList" })
            {
                string[] sql;
                string query = "Class=User&Command=" + command + "&DepCode=all&DepName=&UserName=&LoginCode=&RoleName=&SysRoleName=&page=1&rows=10&CkMobile=";
                Site.Call(query, out sql);
                Assert.DoesNotContain(sql, l => l.Contains("isMobile,0) = 1"));
                Site.Call(query + "1", out sql);
                Assert.Contains(sql, l => l.Contains("isMobile,0) = 1"));
            }
        }

        // a role edit that names only the role keeps the role's user
        [Fact]
        public void SaveUserRoleEditKeepsTheRolesUser()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_UserRole (UserRoleCode, UserCode, RoleCode) VALUES ('m32code', 'm32user', '01')"));
            // The edit sends no UserCode. The row must keep m32user, and only its RoleCode changes
            // to 02.
            Assert.Equal("true", Site.Call("Class=User&Command=SaveUserRole&UserRoleCode=m32code&RoleCode=02"));
            Assert.Contains("\"RoleCode\":\"02\"", Site.Call("Class=User&Command=RoleList&UserCode=m32user"));
        }
    }
}
