using Xunit;

namespace Tests
{
    /// <summary>003: the stock module's strings, looked up by Resources.ST in its embedded resource file.</summary>
    public class Part003Tests
    {
        [Fact]
        public void StockStringsAreLookedUpByName()
        {
            Assert.Equal("代码不能为空。", global::Resources.ST.ST_BoxBarCode1000001);
            Assert.Equal("单据", global::Resources.ST.ST_VoucherAuding_Code);
        }
    }
}
