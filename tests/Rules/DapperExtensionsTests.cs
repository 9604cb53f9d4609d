/*
 * Checks the INSERT and UPDATE statements that DapperExtensions sends for a row class, once
 * through a job and once by calling Update directly on a connection. INSERT lists columns in the
 * class's order, while the logged parameters follow name order. UPDATE sets its columns in name
 * order and leaves out the key.
 */
using System.Data;
using System.Data.SqlClient;
using Xunit;
using Task = HM.Model.Task.Tb_Task;

namespace Libraries.Tests
{
    /// <summary>
    /// The statements the DapperExtensions stand-in (stubs/DapperExtensions) sends for a row class: the class name is
    /// the table, its properties the columns and parameters, the property named Id (or ending in Id) the key.
    /// </summary>
    public class DapperExtensionsTests
    {
        /// <summary>
        /// Tb_Task's columns in name order, the order that UPDATE's SET list follows once the key
        /// Id is removed.
        /// </summary>
        const string TaskColumns = "[Amount], [Curr], [Id], [IsComplete], [IsDelete], [MessageInfo], [PipeCode], [SqlEx], [StartDate], [TaskName], [UserCode]";

        [Fact]
        public void InsertWritesEveryColumnAndAnswersTheGivenKeyThroughAJob()
        {
            string[] sql;
            // An empty IsCharge is sent as NULL, and the end date alone is widened to the last
            // second of its day.
            string answer = Site.Call("Class=CommActivityNew&Command=AddCommActivity&ActivitiesId=A1&ActivitiesTheme=O'Neil&ActivitiesEndDate=2024-05-06&IsCharge=", out sql);
            Assert.Contains("\"IsSuccess\":true", answer);   // Insert answered the key A1
            Assert.Equal("EXEC INSERT INTO [Tb_HSPR_CommActivities_New] ([ActivitiesId], [CommId], [CustId], [ActivitiesCategory], [ActivitiesTheme], [ActivitiesEndDate], [IsCharge], [IsOnlineRegistr], [OnlineRegistrEndDate], [IsApproved], [IsCloseDisplay], [CreateTime], [LastModifyTime], [IsDelete], [DelTime])"
                + " VALUES (@ActivitiesId, @CommId, @CustId, @ActivitiesCategory, @ActivitiesTheme, @ActivitiesEndDate, @IsCharge, @IsOnlineRegistr, @OnlineRegistrEndDate, @IsApproved, @IsCloseDisplay, @CreateTime, @LastModifyTime, @IsDelete, @DelTime)"
                + " | @ActivitiesCategory=NULL, @ActivitiesEndDate=2024-05-06T23:59:59, @ActivitiesId=N'A1', @ActivitiesTheme=N'O''Neil', @CommId=3, @CreateTime=NULL, @CustId=NULL, @DelTime=NULL, @IsApproved=NULL, @IsCharge=NULL, @IsCloseDisplay=NULL, @IsDelete=NULL, @IsOnlineRegistr=NULL, @LastModifyTime=NULL, @OnlineRegistrEndDate=NULL",
                Assert.Single(sql));
        }

        [Fact]
        public void UpdateSetsEveryColumnButTheKeyForTheKeysRow()
        {
            bool changed = true;
            var task = new Task { Id = "t1", MessageInfo = "初始化报表", StartDate = new System.DateTime(2024, 1, 2) };
            // A using block disposes the connection built from the report connection string once
            // Update returns.
            string[] sql = Site.Sql(() => { using (IDbConnection c = new SqlConnection(new BasePage().LoginSQLRpConnStr)) changed = DapperExtensions.DapperExtensions.Update(c, task); });
            Assert.False(changed);   // no task t1 on file
            Assert.StartsWith("EXEC UPDATE [Tb_Task] SET [Amount] = @Amount, [Curr] = @Curr, [IsComplete] = @IsComplete, [IsDelete] = @IsDelete, [MessageInfo] = @MessageInfo, [PipeCode] = @PipeCode, [SqlEx] = @SqlEx, [StartDate] = @StartDate, [TaskName] = @TaskName, [UserCode] = @UserCode WHERE [Id] = @Id | ", Assert.Single(sql));
            // Unset bool columns are sent as 0, and the message text is sent unchanged as an N
            // string.
            Assert.Contains("@Id=N't1', @IsComplete=0, @IsDelete=0, @MessageInfo=N'初始化报表'", sql[0]);
        }
    }
}
