/*
 * Shows that PurchaseList fails when Proc_Mt_GetReceiptSign answers no rows: the handler throws
 * IndexOutOfRangeException, and that procedure call is the one statement issued.
 */
using System;
using Xunit;

namespace Libraries.Tests
{
    public class ReceiptSignTests
    {
        [Fact]
        public void PurchaseListReadsTheFirstRowOfAnEmptyAnswer()
        {
            // The handler takes Rows[0]["TempID"] of Proc_Mt_GetReceiptSign's answer; the stand-in answers no rows.
            string[] sql = null;
            // The compiler cannot tell whether the lambda runs, so sql needs a value before it is
            // read after the call.
            Exception e = Record.Exception(() => Site.Call("Class=ReceiptSign&Command=PurchaseList&ReceiptHead=CG", out sql));
            Assert.IsType<IndexOutOfRangeException>(e);
            Assert.Equal("There is no row at position 0.", e.Message);
            Assert.Equal("RPC Proc_Mt_GetReceiptSign @ReceiptHead=N'CG'", Assert.Single(sql));
        }
    }
}
