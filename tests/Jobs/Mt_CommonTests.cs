/*
 * Checks that CheckOutModel reads the stock parameter table once and answers an empty string when
 * it holds no row.
 */
using Xunit;

namespace Libraries.Tests
{
    public class Mt_CommonTests
    {
        [Fact]
        public void CheckOutModelReadsTheStockParametersAndIsEmptyWithoutThem()
        {
            string[] sql;
            Assert.Equal("", Site.Run(() => Mt_Common.CheckOutModel(), out sql));
            Assert.Equal("BATCH SELECT * FROM Tb_Mt_ParameterBase", Assert.Single(sql));
        }
    }
}
