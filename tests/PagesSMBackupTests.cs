using System;
using Xunit;

namespace Tests
{
    /// <summary>008's backup plan card (SM/BackUpRestore/editplan), through the page handler and AjaxPro, signed in as the
    /// administrator.</summary>
    public class PagesSMBackupTests
    {
        private static string AddPlan(WebSession admin, int number, string name, int hour, int minute)
        {
            return (string)admin.Ajax("EditPlan", "AddPlan", new
            {
                planid = number, planname = name, path = "/tmp", period = "Account1059", scheduleType = "Account1057", occursDays = 1,
                year = 2026, month = 3, day = 1, hour, minute, second = 0, occursHours = 0, saveDays = 7, isActive = true
            })["value"];
        }

        [Fact]
        public void PlansAreBrowsedByNumberAndASecondPlanAtTheSameTimeIsFound()
        {
            var admin = new WebSession().SignIn("admin");
            var random = new Random();
            int number = random.Next(1000000, 9999999), hour = random.Next(10, 24), minute = random.Next(0, 60);
            string first = AddPlan(admin, number, "hsm-first", hour, minute);
            string second = AddPlan(admin, number + 1, "hsm-second", 1, 2);
            Assert.Null(admin.Ajax("EditPlan", "AddBackupPlans", new { planid = second, cAcc_Id = "", isOss = false })["error"]);
            // Next and previous plan by number.
            Assert.Equal(second, (string)admin.Ajax("EditPlan", "GetPlanID", new { pID = number.ToString() })["value"]);
            Assert.Equal(first, (string)admin.Ajax("EditPlan", "GetPreviewPlanID", new { pId = (number + 1).ToString() })["value"]);
            // The card shows the plan kept; the administrator's plan is read only, with a plan before it to browse to.
            string card = admin.Get("/SM/BackUpRestore/editplan.aspx?id=" + second);
            Assert.Contains("value=\"" + (number + 1) + "\"", card);
            Assert.Contains("value=\"hsm-second\"", card);
            Assert.Contains("value=\"01:02\"", card);
            Assert.Contains("id=\"btnLast\" class=\"btn_normal\"", card);
            Assert.True((bool)admin.Ajax("EditPlan", "IsAdminPlan", new { planId = second })["value"]);
            // Another plan already runs at the first plan's time: the page's check finds it, but not the plan itself.
            string time = hour.ToString("00") + ":" + minute.ToString("00");
            Assert.True((bool)admin.Ajax("EditPlan", "CheckExist", new { planId = second, hour = time })["value"]);
            Assert.False((bool)admin.Ajax("EditPlan", "CheckExist", new { planId = first, hour = time })["value"]);
        }
    }
}
