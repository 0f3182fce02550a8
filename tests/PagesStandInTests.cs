using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The business, start-up and designer pages on the stand-ins behind them, and the
    /// file names of uploads, each from its page through AjaxPro.
    /// </summary>
    public class PagesStandInTests
    {
        [Fact]
        public void TheSavedWarehouseComesBackTickedAndTheRecipientsPageListsTheUserWithItsChoices()
        {
            int id = Web.NewKey();
            Web.Sql("insert into AA_Warehouse(id, code, name) values (@id, 'SW' || @id, 'Store')", id);
            var admin = new WebSession().SignIn("admin");
            var dto = new { IsStarted = true, SyncType = 0, SyncInterval = "5", WarehouseIds = new[] { id }, IsSyncWithNoWarehouse = false };
            // A successful save answers with a null value.
            Assert.Equal(JTokenType.Null, admin.Ajax("B2BMall_StockConfig", "Save", new { dto })["value"].Type);
            // The saved warehouse is listed with Selected 1 in its hidden cells.
            Assert.Contains("<td data-column=\"Id\" style=\"display:none;\">" + id + "</td><td data-column=\"Selected\" style=\"display:none;\">1</td>",
                admin.Get("/B2BMall/StockConfig.aspx"));

            // With no recipient saved, the users are listed unticked (the administrator's ID is 1).
            Func<string> saleOrderBox = () => Regex.Match(admin.Get("/B2BMall/SubmitOrderMessageRecipientConfig.aspx"),
                "<td data-column=\"UserId\" style=\"display:none;\">1</td>(?:<td[^>]*>[^<]*</td>){3}<td[^>]*><input[^>]*></td><td[^>]*>(<input[^>]*>)").Groups[1].Value;
            // This save without recipients clears whatever an earlier run kept. The pattern takes
            // the second checkbox in the administrator's row, after three text cells.
            admin.Ajax("B2BMall_SubmitOrderMessageRecipientConfig", "SaveData", null);
            Assert.Equal("<input type=\"checkbox\" />", saleOrderBox());
            admin.Ajax("B2BMall_SubmitOrderMessageRecipientConfig", "SaveData", new { auditSaleOrderUserIds = new[] { "1" } });
            Assert.Equal("<input type=\"checkbox\" checked=\"checked\" />", saleOrderBox());
        }

        [Fact]
        public void TheAdministratorCopiesABomWhoseLineHasABomOfItsOwn()
        {
            int id = Web.NewKey();
            // Bike's line is Wheel, which has a BOM of its own. Wheel's line is Spoke, which has
            // none. The rows use id, id + 1 and id + 2.
            Web.Sql("insert into AA_Inventory(id, code, name) values (@id, 'BI' || @id, 'Bike'), (@id + 1, 'BW' || @id, 'Wheel'), (@id + 2, 'BS' || @id, 'Spoke');"
                + "insert into AA_BOM(id, idinventory, code, version, isdefaultbom, voucherstate) values (@id, @id, 'B' || @id, '1', 1, '189'), (@id + 1, @id + 1, 'W' || @id, '1', 1, '189');"
                + "insert into AA_BOMChild(id, idbom, idinventory, idchildbom) values (@id, @id, @id + 1, @id + 1), (@id + 1, @id + 1, @id + 2, null)", id);
            var copy = new { Inventory = id.ToString(), Inventory_Code = id.ToString(), ChildBOM = id.ToString(), NewVersion = "2" };
            Assert.Equal("MessageBox.Alert('d','TotalCopyBomOK',ClickCancel);", (string)new WebSession().SignIn("admin").Ajax("TotalCopyBOM", "CopyButton_Click", copy)["value"]["Data"][0]);
            // Two version-2 BOMs are made, one for Bike and one for the child Wheel, so the copy
            // follows the line's child BOM.
            Assert.Equal("2", PagesBusinessStandInTests.Scalar("select count(*) from AA_BOM where idinventory in (@id, @id + 1) and version = '2' and maker = 'admin'", id));
        }

        [Fact]
        public void AnEmptyStringComparedWithANumberIsReadAsZeroAndFindsNoRows()
        {
            var admin = new WebSession().SignIn("admin");
            Assert.Contains("id=\"lblHighestPrice\"", admin.Get("/OM/PriceSearch/PriceQuery.aspx?InventoryID=" + Web.NewKey()));
            Assert.False((bool)admin.Ajax("Purchase_SelectMatchPurchase", "IsExistBomOfInventory", new { InventoryId = "" })["value"]);
        }

        [Fact]
        public void TheInventoryStartUpStepOffersToExtractFreeItemsOnceOneIsInUse()
        {
            var admin = new WebSession().SignIn("admin");
            var grid = new
            {
                Columns = new[] { "ID", "Name", "Title", "beUsed", "AutoAdd", "cValueFrom", "FieldType", "MaxLength", "ValueConcrete", "EnumName", "AllowEdit" },
                Rows = new[] { new { ID = "10-Freeitem8", Name = "Freeitem8", Title = "Colour", beUsed = true, AutoAdd = false, cValueFrom = "Voucher8026", FieldType = "Text", MaxLength = "20", ValueConcrete = "", EnumName = "", AllowEdit = true } }
            };
            Assert.Equal(0, (int)admin.Ajax("CommonPage_CardDesigner_CustomVoucherAdvanceDesign", "SaveFreeItemListData", new { dtAjax = grid })["value"]);
            string page = admin.Get("/Portal/Init/Initialization/InitializationImportExprot.aspx?VoucherName=Inventory");
            // Without a checked attribute the box is offered unticked.
            Assert.Equal("<input id=\"InitializationImport_chkExtractFreeItems\" type=\"checkbox\" name=\"InitializationImport$chkExtractFreeItems\" />",
                Regex.Match(page, "<input[^>]*chkExtractFreeItems[^>]*>").Value);
        }

        [Fact]
        public void TheDesignersTreeOffersTheLayoutsThatItOpensAndADialogsLayoutIsNotCopied()
        {
            var admin = new WebSession().SignIn("admin");
            var names = ((JArray)admin.Ajax("DragDesign_VoucherDesign", "LoadTreeNodes", new { value = "" })["value"]).Select(n => (string)n["Value"]).ToList();
            Assert.Contains("Group", names);
            Assert.Contains("MultiColumnSet", names);
            Assert.DoesNotContain("User", names);
            // The right-hand design page is requested for every layout the tree offers.
            foreach (string name in names)
            {
                admin.Get("/CommonPage/CardDesigner/VoucherDesignRight.aspx?VoucherName=" + name);
            }
            // User is a dialog's layout and isn't in the tree, and copying it answers false. The
            // title is unique, so no earlier copy can be the cause.
            Assert.False((bool)admin.Ajax("CommonPage_CardDesigner_CopyVoucher", "CopyAction", new { selectedValue = "User", newTitleName = "u-" + Guid.NewGuid().ToString("N") })["value"]);
        }

        [Fact]
        public void BusinessProcessIsNoCombinedReportWhereNoGlobalOptionIsKept()
        {
            Assert.False((bool)new WebSession().SignIn("admin").Ajax("BusinessProcessController", "OnlyCombine", null)["value"]);
        }

        [Fact]
        public void TheWagesUploadKeepsTheFilesNameAloneInItsFolder()
        {
            string name = "wages" + Web.NewKey() + ".csv";
            // The upload's file name starts with "../../etc/", which the saved path must not keep.
            var saved = new WebSession().Upload("WagesSettleVoucherDataImport.ashx", "btnImport_Click", "UpLoadControl1", "../../etc/" + name, Encoding.UTF8.GetBytes("a,b\n1,2\n"))["value"];
            Assert.Equal("0", (string)saved["Code"]);
            Assert.Matches("toJSON\\(\"\\\\u0011/[^\"]*/userfiles/[0-9]+_" + name + "\"\\)", (string)saved["Data"][0]);
        }
    }
}
