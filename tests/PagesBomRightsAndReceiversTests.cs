/*
 * Three tests drive AjaxPro page methods against the database: each seeds rows with Web.Sql under
 * an id drawn at random from its own high range, signs in an administrator's WebSession, checks
 * the answers, and deletes those seeded rows in finally. The BOM test asks the purchase-matching
 * page about one inventory. The rights test saves and removes row rights for a new user. The
 * receivers test reads the changed columns back directly.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Through AjaxPro: the matched purchase's default BOM, a user's rights page and the
    /// receivers changed at once.</summary>
    public class PagesBomRightsAndReceiversTests
    {
        [Fact]
        public void TheMatchedPurchaseFindsTheInventorysAuditedDefaultBom()
        {
            // A BOM of the archive's table: audited (189), default, in use; another inventory has none.
            long id = 880000000000L + new Random().Next(1, int.MaxValue);
            // The same number serves as the BOM's id and its inventory's id, so the calls below
            // ask about exactly this row's inventory.
            Web.Sql("insert into AA_BOM(id, idinventory, code, name, version, isdefaultbom, voucherstate, disabled) values (@id, @id, 'B' || @id, 'Bom', 'v1', 1, '189', 0)", id);
            try
            {
                var session = new WebSession().SignIn("admin");
                const string page = "Lanmeria.EAP.RWS.UIP.PU.PurchaseOrder.SelectMatchPurchase";
                Assert.True((bool)session.Ajax(page, "IsExistBomOfInventory", new { InventoryId = id.ToString() })["value"]);
                // The neighbouring id is expected to have no audited default BOM, so the same call
                // must answer false.
                Assert.False((bool)session.Ajax(page, "IsExistBomOfInventory", new { InventoryId = (id + 1).ToString() })["value"]);
                var bom = session.Ajax(page, "GetDefalutBOM", new { InventoryID = id.ToString() })["value"];
                Assert.Equal("B" + id, (string)bom["Code"]);
                Assert.Equal("v1", (string)bom["Version"]);
            }
            finally
            {
                // This runs even when an assertion fails, so a failed run leaves no BOM behind for
                // the next one.
                Web.Sql("delete from AA_BOM where id = @id", id);
            }
        }

        [Fact]
        public void TheRightsPageOfAUserKeepsTheRowRightsItSavesAndWalksTheDepartmentTree()
        {
            var admin = new WebSession().SignIn("admin");
            // The 20 hex characters keep the user name unique across runs.
            string name = "ra-" + Guid.NewGuid().ToString("N").Substring(0, 20);
            string user = admin.AddUserInNewGroup(name, "m", out _), page = "/SM/Privilege/Main.aspx?Type=User&ID=" + user;
            // Next returns 1 to int.MaxValue/4 - 1, multiplied by 3, and the base is itself a
            // multiple of 3. Each run therefore owns a block from 3k to 3k + 2. For example, with
            // Next giving 5 the departments are 870000000015, 870000000016 and 870000000017. The
            // long 3L keeps the product from overflowing int.
            long department = 870000000000L + new Random().Next(1, int.MaxValue / 4) * 3L;
            // The rows form a chain: Sales is the parent of North, and North is the parent of
            // Town. This is why GetAllLevel on Sales must return all three ids.
            Web.Sql("insert into AA_Department(id, code, name, idparent) values (@id, 'D' || @id, 'Sales', null), (@id + 1, 'E' || @id, 'North', @id), (@id + 2, 'F' || @id, 'Town', @id + 1)", department);
            try
            {
                // None saved: the user holds every row, and the page ticks nothing.
                Assert.Contains("SetInitCheckBox('')", admin.Get(page));
                // Accounts follow the same rule as rows: with nothing saved, the user holds all of
                // them.
                Assert.True((bool)admin.Ajax("Main", "IsHasAccountAuth", new { userId = user })["value"]);
                // A department's levels below it, at every depth.
                Assert.Equal(department + "," + (department + 1) + "," + (department + 2), (string)admin.Ajax("Main", "GetAllLevel", new { levelId = department.ToString(), classType = 0 })["value"]);
                // A department granted (with "or" between its conditions), an account of 2015, the maker's control of vouchers.
                string ori = "[\"1_" + (department + 1) + "_1_" + user + "_240_0_4\",\"1_1001_1_" + user + "_224_10_2015\",\"1_" + user + "_1_" + user + "_551_0_0_1_0_0_0\"]";
                // Ori is a JSON array of strings. Here each string starts with 1, while the
                // removal below starts with 0.
                Assert.True((bool)admin.Ajax("Main", "SaveArchieve", new { Ori = ori })["value"]);
                string opened = admin.Get(page);
                // Only the department and voucher rows come back as ticked boxes. The 2015 account
                // does not appear here and is checked by year below.
                Assert.Contains("SetInitCheckBox('240_0_" + (department + 1) + ",551_0_" + user + "')", opened);
                Assert.Contains("id=\"cbVoucher\" type=\"checkbox\" style=\"margin-left: 0px;\" checked=\"checked\"", opened);
                Assert.Equal("1001", (string)admin.Ajax("Main", "GetAccountByYear", new { userId = user, year = 2015 })["value"]["DataTable"].Single()["id"]);
                Assert.Empty(admin.Ajax("Main", "GetAccountByYear", new { userId = user, year = 2016 })["value"]["DataTable"]);
                // Once one account is granted, the user no longer holds every account.
                Assert.False((bool)admin.Ajax("Main", "IsHasAccountAuth", new { userId = user })["value"]);
                Assert.False((bool)admin.Ajax("Main", "IsHasOtherYearAccountAuth", new { userId = user, year = "2015" })["value"]);
                // 2016 has no saved account rows, so for that year the user still holds every
                // account.
                Assert.True((bool)admin.Ajax("Main", "IsHasOtherYearAccountAuth", new { userId = user, year = "2016" })["value"]);
                // Taken away again: the user holds every account.
                Assert.True((bool)admin.Ajax("Main", "SaveArchieve", new { Ori = "[\"0_1001_1_" + user + "_224_10_2015\"]" })["value"]);
                // Once the only account row is removed, the user holds every account again.
                Assert.True((bool)admin.Ajax("Main", "IsHasAccountAuth", new { userId = user })["value"]);
            }
            finally
            {
                Web.Sql("delete from AA_Department where id between @id and @id + 2", department);
            }
        }

        [Fact]
        public void MassModifyReceiversChangesTheEmailAndPhoneOfTheReceiversAtOnce()
        {
            long id = 860000000000L + new Random().Next(1, int.MaxValue);
            // The id modulo 1e9 stays below 1e9, so the phone is always 11 digits from 13000000000
            // up. For example, id 860000000005 gives 13000000005.
            string phone = (13000000000L + id % 1000000000L).ToString();
            // The phone holds only digits, so it can be written into the SQL text directly.
            Web.Sql("insert into SM_MessageReceivers(id, idMessageRule, messagetype, iduser, username, email, phone) values (@id, @id, 944, 'u', 'Ann', 'old' || @id || '@example.com', '" + phone + "')", id);
            try
            {
                var session = new WebSession().SignIn("admin");
                // Two UPDATE statements in one batch, as SQL Server runs them.
                var answer = session.Ajax("MassModifyReceivers", "btnOK_Click", new
                {
                    chkUpdateRange = "944", chkEmail = "true", txtOldEmail = "old" + id + "@example.com", txtNewEmail = "new" + id + "@example.com",
                    chkPhone = "true", txtOldPhone = phone, txtNewPhone = "15000000000"
                })["value"];
                Assert.Equal("PageAlert('MC_SaveSuccess');", (string)answer["Data"][0]);
                // The row is read back on the application's own connection string, so the check
                // sees what the page's updates stored.
                using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
                using (var command = new Npgsql.NpgsqlCommand("select email || ' ' || phone from SM_MessageReceivers where id = @id", connection))
                {
                    command.Parameters.AddWithValue("id", id);
                    connection.Open();
                    // Both columns come back in one string, so this holds only if both the email
                    // and the phone changes took effect.
                    Assert.Equal("new" + id + "@example.com 15000000000", command.ExecuteScalar());
                }
            }
            finally
            {
                Web.Sql("delete from SM_MessageReceivers where id = @id", id);
            }
        }
    }
}
