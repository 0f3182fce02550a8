using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Issue 30: the business, start-up and designer pages on the stand-ins behind them (J23, J27, J69, J36, J4), and the
    /// file names of uploads, each from its page through AjaxPro.
    /// </summary>
    public class PagesStandInRoundFiveTests
    {
        private static string Scalar(string sql, long id)
        {
            using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
            using (var command = new Npgsql.NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("id", id);
                connection.Open();
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        [Fact]
        public void J23TheSavedWarehouseComesBackTickedAndTheRecipientsPageListsTheUserWithItsChoices()
        {
            int id = Web.NewKey();
            Web.Sql("insert into AA_Warehouse(id, code, name) values (@id, 'SW' || @id, 'Store')", id);
            var admin = new WebSession().SignIn("admin");
            var dto = new { IsStarted = true, SyncType = 0, SyncInterval = "5", WarehouseIds = new[] { id }, IsSyncWithNoWarehouse = false };
            Assert.Equal(JTokenType.Null, admin.Ajax("B2BMall_StockConfig", "Save", new { dto })["value"].Type);
            Assert.Contains("<td data-column=\"Id\" style=\"display:none;\">" + id + "</td><td data-column=\"Selected\" style=\"display:none;\">1</td>",
                admin.Get("/B2BMall/StockConfig.aspx"));

            // With no recipient saved, the users are listed unticked (the administrator's ID is 1).
            Func<string> saleOrderBox = () => Regex.Match(admin.Get("/B2BMall/SubmitOrderMessageRecipientConfig.aspx"),
                "<td data-column=\"UserId\" style=\"display:none;\">1</td>(?:<td[^>]*>[^<]*</td>){3}<td[^>]*><input[^>]*></td><td[^>]*>(<input[^>]*>)").Groups[1].Value;
            admin.Ajax("B2BMall_SubmitOrderMessageRecipientConfig", "SaveData", null);
            Assert.Equal("<input type=\"checkbox\" />", saleOrderBox());
            admin.Ajax("B2BMall_SubmitOrderMessageRecipientConfig", "SaveData", new { auditSaleOrderUserIds = new[] { "1" } });
            Assert.Equal("<input type=\"checkbox\" checked=\"checked\" />", saleOrderBox());
        }

    }
}
