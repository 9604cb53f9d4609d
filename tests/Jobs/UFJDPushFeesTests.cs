/*
 * Covers the voucher push commands. LoadPushHead pages submitted voucher heads within the
 * community and LoginOrganCorp organisation, filtered by push type, result code and an edit-date
 * range. The submit tests seed head, entry, journal and customer rows. They check that each submit
 * finds its rows by its own key, answers false with a message when none exist, and builds the body
 * passed to its refer procedure from the rows it read.
 */
using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class UFJDPushFeesTests
    {
        [Fact]
        public void LoadPushHeadPagesTheSubmittedVouchersWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFJDPushFees&Command=LoadPushHead&PushSetType=2&ResultCode=E01&EditBeginDate=2024-01-01&EditEndDate=2024-01-31&page=1&rows=10", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFJDVoucher_Head_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            // PushSetType goes in as a bare number and ResultCode as a quoted string literal.
            Assert.Contains("and PushSetType = 2  and ResultCode = ''E01''", page);
            // EditBeginDate and EditEndDate bound PushDate with BETWEEN, which includes both end
            // days.
            Assert.Contains("PushDate BETWEEN ''2024-01-01'' AND ''2024-01-31''", page);
        }

        // submits find their voucher head by VID, and a customer push first looks for pushes still running (SynchCode)
        [Fact]
        public void SubmitsFindTheirRecordsByTheirKeys()
        {
            string[] sub, cust;
            // No head is seeded for VID 7, so PushSub answers false with a message after the bar.
            Assert.Equal("false|无数据，请先生成", Site.Call("Class=UFJDPushFees&Command=PushSub&VID=7&BillDate=2024-01-02", out sub));
            // An unknown customer name gives CustCre its own false answer, distinct from the
            // PushSub one.
            Assert.Equal("false|查无记录", Site.Call("Class=UFJDPushFees&Command=CustCre&UFCustName=Acme&CustTypeName=&UFCorpName=", out cust));
            // The head lookup passes the VID inside a where-clause fragment, @WhereVid, rather
            // than as a plain parameter.
            Assert.Contains(sub, l => l.StartsWith("RPC Proc_UFJDVoucher_Head_Filter @WhereVid=N' and VID = 7 '"));
            // Neither call may log any statement starting with NOT RUN.
            Assert.DoesNotContain(sub.Concat(cust), l => l.StartsWith("NOT RUN"));
        }

        // the submits read their head, entries, journal and customers back and build the pushed body and the answer from them
        [Fact]
        public void SubmitsBuildTheirBodyAndAnswerFromTheRowsTheyRead()
        {
            // Seeds one push set keyed 9201: a head for organisation 0192 with push type 1, an
            // entry debiting 100 to account 6602 of company C9201, a journal line of 50, and a
            // sent-customer row tied to its customer config through SynchCode SC9201.
            Site.Sql(() => Site.Db().ExecuteSql(
                "INSERT INTO view_UFJDVoucher_Head_Filter (VID, CommID, OrganCode, PushSetType, StatType, BeginDate, EndDate, IsRefer, IsSend, ResultCode, ResultMessage) VALUES (9201, 9201, '0192', '1', 21, '2024-01-01', '2024-01-31', 1, 1, '1', 'ok'); "
                + "INSERT INTO view_UFJDVoucher_Entry_Filter (VID, Entry_ID, IsCashflow, Company, Account_Code, Abstract, Amount, Primary_Debit_Amount, Primary_Credit_Amount) VALUES (9201, 1, 0, 'C9201', '6602', 'fees', 100, 100, 0); "
                + "INSERT INTO view_UFJDVoucher_Journal_Filter (VID, BillID, Number, Company, IsDebit, Amount, Description) VALUES (9201, 92011, 'J9201', 'C9201', 1, 50, 'cash'); "
                + "INSERT INTO view_UFJDVoucher_SendCust_Filter (SendID, CommID, SynchCode, IsRefer, IsSend, ResultCode, ResultMessage) VALUES (9201, 9201, 'SC9201', 1, 1, '1', 'ok'); "
                + "INSERT INTO view_UFJDVoucher_ConfigCust_Filter (ConfigID, CommID, CustID, SynchCode, UFCustName, UFCustCode, CustTypeCode, UFCorpCode) VALUES (9201, 9201, 9201, 'SC9201', 'Acme', 'U9201', 'T1', 'C9201')"));
            string[] sub, journal, cust;
            Assert.Equal("true|提交成功，推送成功", Site.Call("Class=UFJDPushFees&Command=PushSub&VID=9201&BillDate=2024-02-01", out sub));
            // Before pushing, PushSub checks for a repeat using the head's organisation 0192,
            // community 9201 and push type 1.
            Assert.Contains(sub, l => l.StartsWith("RPC Proc_UFJDVoucher_Head_CheckRepeat @OrganCode=N'0192', @CommID=9201, @PushSetType=1, @BeginDate=N'0") && l.EndsWith(", @StatType=N'1'"));
            // The refer body is JSON built from the entry: Company becomes companyNumber,
            // Account_Code becomes accountNumber, and the debit of 100 is written with two
            // decimals as 100.00.
            Assert.Contains(sub, l => l.StartsWith("RPC Proc_UFJDVoucher_Head_Refer") && l.Contains("\"companyNumber\":\"C9201\"") && l.Contains("\"accountNumber\":\"6602\"") && l.Contains("\"debitAmount\":\"100.00\""));
            // PushSubJournal uses the same VID but builds its body from the journal row, so number
            // J9201 and amount 50.00 appear.
            Assert.Equal("true|提交成功，推送成功", Site.Call("Class=UFJDPushFees&Command=PushSubJournal&VID=9201&BillDate=2024-02-01", out journal));
            Assert.Contains(journal, l => l.StartsWith("RPC Proc_UFJDVoucher_Head_Refer") && l.Contains("\"number\":\"J9201\"") && l.Contains("\"amount\":\"50.00\""));
            // PushSubCust is keyed by SendID. U9201 and T1 exist only in the config row, which
            // shares SynchCode SC9201 with the send row, and they appear as number and type.
            Assert.Equal("true|提交成功，推送成功", Site.Call("Class=UFJDPushFees&Command=PushSubCust&SendID=9201&BillDate=2024-02-01", out cust));
            Assert.Contains(cust, l => l.StartsWith("RPC Proc_UFJDVoucher_SendCust_Refer") && l.Contains("\"number\":\"U9201\"") && l.Contains("\"type\":\"T1\""));
            Assert.DoesNotContain(sub.Concat(journal).Concat(cust), l => l.StartsWith("NOT RUN"));
        }

        // an entry's cash-flow items are all pushed, not only the last
        [Fact]
        public void PushSubSendsEveryCashFlowItemOfAnEntry()
        {
            // The entry is flagged as cash flow, and its CashFlowInfos holds two items separated
            // by || with fields separated by ---. Their amounts, 30 and 70, add up to the entry's
            // 100.
            Site.Sql(() => Site.Db().ExecuteSql(
                "INSERT INTO view_UFJDVoucher_Head_Filter (VID, CommID, OrganCode, PushSetType, StatType, BeginDate, EndDate, IsRefer, IsSend, ResultCode, ResultMessage) VALUES (9202, 9202, '0192', '1', 21, '2024-01-01', '2024-01-31', 1, 1, '1', 'ok'); "
                + "INSERT INTO view_UFJDVoucher_Entry_Filter (VID, Entry_ID, IsCashflow, Company, Account_Code, Abstract, Amount, Primary_Debit_Amount, Primary_Credit_Amount, CashFlowInfos) VALUES (9202, 1, 1, 'C9202', '1001', 'fees', 100, 100, 0, '1---P1---S1---30---T||1---P2---S2---70---T')"));
            string[] sub;
            Assert.Equal("true|提交成功，推送成功", Site.Call("Class=UFJDPushFees&Command=PushSub&VID=9202&BillDate=2024-02-01", out sub));
            // Exactly one refer call is made, and it must carry the second field of each item, P1
            // and P2, as primaryItem.
            string refer = Assert.Single(sub, l => l.StartsWith("RPC Proc_UFJDVoucher_Head_Refer"));
            Assert.Contains("\"primaryItem\":\"P1\"", refer);
            Assert.Contains("\"primaryItem\":\"P2\"", refer);
        }
    }
}
