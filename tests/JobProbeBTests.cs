using System;
using Xunit;

namespace Tests
{
    /// <summary>Round 3's probe of J57–J113: the jobs that had no test of their main work on good input, through AjaxPro.</summary>
    public class JobProbeBTests
    {
        [Fact]
        public void J66TheMatchedPurchaseFindsTheInventorysAuditedDefaultBom()
        {
            // A BOM of the archive's table: audited (189), default, in use; another inventory has none.
            long id = 880000000000L + new Random().Next(1, int.MaxValue);
            Web.Sql("insert into AA_BOM(id, idinventory, code, name, version, isdefaultbom, voucherstate, disabled) values (@id, @id, 'B' || @id, 'Bom', 'v1', 1, '189', 0)", id);
            try
            {
                var session = new WebSession().SignIn("admin");
                const string page = "Lanmeria.EAP.RWS.UIP.PU.PurchaseOrder.SelectMatchPurchase";
                Assert.True((bool)session.Ajax(page, "IsExistBomOfInventory", new { InventoryId = id.ToString() })["value"]);
                Assert.False((bool)session.Ajax(page, "IsExistBomOfInventory", new { InventoryId = (id + 1).ToString() })["value"]);
                var bom = session.Ajax(page, "GetDefalutBOM", new { InventoryID = id.ToString() })["value"];
                Assert.Equal("B" + id, (string)bom["Code"]);
                Assert.Equal("v1", (string)bom["Version"]);
            }
            finally
            {
                Web.Sql("delete from AA_BOM where id = @id", id);
            }
        }
    }
}
