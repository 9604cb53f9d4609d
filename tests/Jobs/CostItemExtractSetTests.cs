/*
 * Checks that CheckIsSet looks up the item's live extract setting and answers "True", capitalised,
 * when none is found.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CostItemExtractSetTests
    {
        [Fact]
        public void CheckIsSetLooksUpTheItemsSettingAndAnswersTrueWhenThereIsNone()
        {
            string[] sql;
            string answer = Site.Call("Class=CostItemExtractSet&Command=CheckIsSet&CorpCostID=7&ExtractCorpCostID=8", out sql);
            Assert.Equal("True", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_CostItemExtractSetting"));
            // The CorpCostID is quoted here although the value is numeric.
            Assert.Contains("WHERE CorpCostID = '7' AND IsDelete = 0", line);
        }
    }
}
