/*
 * Builds one step of the account-setup wizard, where the user sets the year, the enabled period,
 * the start day, the periods, and the start and end dates, with a grid and Previous, Next and
 * Cancel buttons. The constructor creates every control once in the readonly fields, with its ID
 * and width. Page_PreLoad then attaches the client scripts and date formats and registers each
 * control with AddControls. CollectControls hands the same controls to the view named by ViewName
 * under camel-case keys. Each list change and each button click runs $T.ServerExecute with a fixed
 * command name.
 */
using System.Collections.Generic;
using System.Web;
using System.Drawing;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Smart.Web;
using Smart.Comm;
using Smart.Pagination;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.UIP.Base;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.FI.GeneralLedger.DTO;
using Ufida.T.FI.ClientSvr.Interface;
using Ufida.T.EAP.NetJoin.Interface;
using Lanmeria.EAP.TSystem.Drawing;
using Ufida.T.FI.Module.Interface;
using Ufida.T.Component;
using Ufida.T.EAP.CommonInterface.Common;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.CommonInterface.StartDateAndDuration;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount.CreateAccount
{
    public class CreateAccountDurationEdit : TongPage
    {
        /// <summary>
        /// Labels are 78px wide and their fields 120px, so each label and field pair lines up the
        /// same way on every row.
        /// </summary>
        private readonly Label YearListLabel;
        private readonly DropDownList YearList;
        private readonly Label EnablePeriodLabel;
        private readonly DropDownList EnablePeriodList;
        private readonly Label StartAccountDayLabel;
        private readonly DropDownList StartAccountDayList;
        private readonly Label PeriodListLabel;
        private readonly DropDownList PeriodList;
        private readonly Label StartDateLabel;
        private readonly DateDropDown StartDate;
        private readonly Label EndDateLabel;
        private readonly DateDropDown EndDate;
        private readonly TongGrid grid;
        private readonly Button PrevStep;
        private readonly Button NextStep;
        private readonly Button Cancel;

        /// <summary>
        /// The readonly fields can only be assigned here, so every control exists before
        /// Page_PreLoad or CollectControls touches it.
        /// </summary>
        public CreateAccountDurationEdit()
        {
            YearListLabel = new Label { ID = "YearListLabel", Width = new Unit("78px") };
            YearList = new DropDownList { ID = "YearList", Width = new Unit("120px") };
            EnablePeriodLabel = new Label { ID = "EnablePeriodLabel", Width = new Unit("78px") };
            EnablePeriodList = new DropDownList { ID = "EnablePeriodList", Width = new Unit("120px") };
            StartAccountDayLabel = new Label { ID = "StartAccountDayLabel", Width = new Unit("78px") };
            StartAccountDayList = new DropDownList { ID = "StartAccountDayList", Width = new Unit("120px") };
            PeriodListLabel = new Label { ID = "PeriodListLabel", Width = new Unit("78px") };
            PeriodList = new DropDownList { ID = "PeriodList", Width = new Unit("120px") };
            StartDateLabel = new Label { ID = "StartDateLabel", Width = new Unit("78px") };
            // Both date boxes report changes to the client function "ValueChanged". EndDate is
            // read-only, so the user cannot edit it directly and only code can set it.
            StartDate = new DateDropDown { ID = "StartDate", Width = new Unit("120px"), OnValueChange = "ValueChanged" };
            EndDateLabel = new Label { ID = "EndDateLabel", Width = new Unit("78px") };
            EndDate = new DateDropDown { ID = "EndDate", Width = new Unit("120px"), OnValueChange = "ValueChanged", ReadOnly = true };
            // The grid is sized relative to its container (98%). Its hover and selected-row
            // styling properties are all set here.
            grid = new TongGrid
            {
                ID = "grid",
                Width = new Unit("98%"),
                MouseOverRowStyleName = "",
                SelectedRowStyleName = "",
                MouseOverCellColor = System.Drawing.ColorTranslator.FromHtml("")
            };
            // Each button passes its own ID as the command name to $T.ServerExecute. The click
            // handler returns that call's result rather than submitting the form.
            PrevStep = new Button { CssClass = "btn_normal big", ID = "PrevStep", UseSubmitBehavior = false, OnClientClick = "return $T.ServerExecute('PrevStep');" };
            NextStep = new Button { CssClass = "btn_normal big", ID = "NextStep", UseSubmitBehavior = false, OnClientClick = "return $T.ServerExecute('NextStep');" };
            Cancel = new Button { CssClass = "btn_normal big", ID = "Cancel", UseSubmitBehavior = false, OnClientClick = "return $T.ServerExecute('Cancel');" };
        }

        #region 页面交互

        /// <summary>
        /// Scripts and attributes are set on each control before it is passed to AddControls, and
        /// controls are added as label-then-field pairs.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(YearListLabel);
            // The year list is forced visible with !important, so other style rules cannot hide
            // it.
            YearList.AddStyle("visibility:visible !important;");
            YearList.Attributes["onchange"] = "$T.ServerExecute('YearListChanged');";
            this.AddControls(YearList);
            this.AddControls(EnablePeriodLabel);
            EnablePeriodList.Attributes["onchange"] = "$T.ServerExecute('EnablePeriodListChanged');";
            this.AddControls(EnablePeriodList);
            this.AddControls(StartAccountDayLabel);
            // The start-day list sends the same 'EnablePeriodListChanged' command as the
            // enabled-period list, so both changes go to one server command.
            StartAccountDayList.Attributes["onchange"] = "$T.ServerExecute('EnablePeriodListChanged');";
            this.AddControls(StartAccountDayList);
            this.AddControls(PeriodListLabel);
            PeriodList.Attributes["onchange"] = "$T.ServerExecute('PeriodListChanged');";
            this.AddControls(PeriodList);
            this.AddControls(StartDateLabel);
            // The value format and the display format are both yyyy-MM-dd (four-digit year,
            // two-digit month and day), so what the user sees matches what is stored.
            StartDate.Attributes["dateformat"] = "yyyy-MM-dd";
            StartDate.Attributes["displaydateformat"] = "yyyy-MM-dd";
            this.AddControls(StartDate);
            this.AddControls(EndDateLabel);

            EndDate.Attributes["dateformat"] = "yyyy-MM-dd";
            EndDate.Attributes["displaydateformat"] = "yyyy-MM-dd";
            this.AddControls(EndDate);
            this.AddControls(grid);
            this.AddControls(PrevStep);
            this.AddControls(NextStep);
            this.AddControls(Cancel);
        }

        /// <summary>
        /// Adds nothing to the base load-complete handling.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Ties this page to the fixed view name "baseInfoListView".
        /// </summary>
        protected override string ViewName
        {
            get
            {
                return "baseInfoListView";
            }
        }

        /// <summary>
        /// Maps all 16 controls to the keys the view uses. Dictionary.Add throws on a duplicate
        /// key, so every key must stay unique. Most keys are the control ID with a lower-case first
        /// letter ("YearList" becomes "yearList"), but EnablePeriodLabel is listed as
        /// "enablePeriodListLabel".
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controls = new Dictionary<string, Control>();
            controls.Add("yearListLabel", YearListLabel);
            controls.Add("periodListLabel", PeriodListLabel);
            controls.Add("yearList", YearList);
            controls.Add("periodList", PeriodList);
            controls.Add("enablePeriodListLabel", EnablePeriodLabel);
            controls.Add("enablePeriodList", EnablePeriodList);
            controls.Add("startAccountDayLabel", StartAccountDayLabel);
            controls.Add("startAccountDayList", StartAccountDayList);
            controls.Add("startDateLabel", StartDateLabel);
            controls.Add("startDate", StartDate);
            controls.Add("endDateLabel", EndDateLabel);
            controls.Add("endDate", EndDate);
            controls.Add("grid", grid);
            controls.Add("prevStep", PrevStep);
            controls.Add("nextStep", NextStep);
            controls.Add("cancel", Cancel);
            return controls;
        }
        #endregion
    }
}
