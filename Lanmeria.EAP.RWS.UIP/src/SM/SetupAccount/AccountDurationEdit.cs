#pragma warning disable 108

using System;
using System.Collections.Generic;

using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;

using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.BAP.Web.Base;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    /// <summary>
    /// 建账期设置
    /// </summary>
    public class AccountDurationEdit : TongPage {
        #region 控件

        /// <summary>
        /// 会计年度
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label YearLabel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() {
            ID = "YearLabel", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("80px")
        };

        /// <summary>
        /// 输入会计年度
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox Year = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox() {
            CssClass = "textbox_normal", ID = "Year", Enabled = false, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("150px"), Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("17px"), 
        };

        /// <summary>
        /// 会计期间
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PeriodLabel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() {
            ID = "PeriodLabel", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("80px")
        };

        /// <summary>
        /// 会计期间
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList Period = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList() {
            ID = "Period", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("150px"),
        };

        /// <summary>
        /// 开始日期
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label StartDateLabel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() {
            ID = "StartDateLabel", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("80px")
        };

        /// <summary>
        /// 开始日期
        /// </summary>
        private readonly DateDropDown StartDate = new DateDropDown() {
            ID = "StartDate", ReadOnly = true, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("150px"), OnValueChange= "ValueChanged"
        };

        /// <summary>
        /// 结束日期
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label EndDateLabel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() {
            ID = "EndDateLabel", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("80px")
        };

        /// <summary>
        /// 结束日期
        /// </summary>
        private readonly DateDropDown EndDate = new DateDropDown() {
            ID = "EndDate", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("150px"), OnValueChange = "ValueChanged", ReadOnly = true
        };

        /// <summary>
        /// 起始月份
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label StartPeriodLabel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() {
            ID = "StartPeriodLabel", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("80px")
        };
        /// <summary>
        /// 起始月份
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList StartPeriod = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList() {
            ID = "StartPeriod", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("150px"),
        };        
        
        /// <summary>
        /// 表格
        /// </summary>
        private readonly TongGrid grid = new TongGrid() {
            ID = "grid",
        };       

        /// <summary>
        /// 保存
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Save = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {
            CssClass = "btn_normal big", ID = "Save", UseSubmitBehavior = false, OnClientClick = "return $T.ServerExecute('Save');"
        };
        
        /// <summary>
        /// 取消
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Cancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() {
            CssClass = "btn_normal big", ID = "Cancel", UseSubmitBehavior = false, OnClientClick = "return $T.ServerExecute('Cancel');"
        };
        #endregion 

        /// <summary>
        /// Adds all thirteen controls during pre-load, so they exist before the base page's load
        /// steps run.
        /// </summary>
        protected override void Page_PreLoad() {
            AddControls(YearLabel);
            AddControls(Year);
            AddControls(PeriodLabel);
            AddControls(Period);
            AddControls(StartDateLabel);
            // The format attributes are set before the picker is added, so they are already in
            // place when it is registered. Storage and display use the same pattern: a four-digit
            // year, then a two-digit month and day, separated by dashes.
            StartDate.Attributes["dateformat"] = "yyyy-MM-dd";
            StartDate.Attributes["displaydateformat"] = "yyyy-MM-dd";
            AddControls(StartDate);
            AddControls(EndDateLabel);
            EndDate.Attributes["dateformat"] = "yyyy-MM-dd";
            EndDate.Attributes["displaydateformat"] = "yyyy-MM-dd";
            AddControls(EndDate);
            AddControls(StartPeriodLabel);
            AddControls(StartPeriod);
            // An inline style fixes the grid at 337 pixels high and 99 percent of its container's
            // width.
            grid.AddStyle("height:337px;width:99%;");
            AddControls(grid);
            // UseSubmitBehavior is false on both buttons, so a click does not post the form. Each
            // click runs only its OnClientClick script, which routes 'Save' or 'Cancel' through
            // $T.ServerExecute.
            AddControls(Save);
            AddControls(Cancel);       
        }

        /// <summary>
        /// Only calls the base implementation, so the base page's load-complete behaviour runs
        /// unchanged.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context) {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Gives the base page a fixed view name instead of one derived from the page type.
        /// </summary>
        protected override System.String ViewName {
            get { return "baseInfoListView"; }
        }

        /// <summary>
        /// Maps a key to every control added in Page_PreLoad, all thirteen, each under its ID with
        /// a lower-case first letter. A control left out here, or given a misspelled key, cannot be
        /// found under the expected key. Keys use the default case-sensitive comparer, so "Save"
        /// would not match "save".
        /// </summary>
        protected override Dictionary<System.String, Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls() {
            return new Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control>() {{ "yearLabel", YearLabel }, { "periodLabel", PeriodLabel }, { "year", Year }, { "period", Period }, { "startDateLabel", StartDateLabel }, { "startDate", StartDate }, { "endDateLabel", EndDateLabel }, { "endDate", EndDate }, { "startPeriodLabel", StartPeriodLabel }, { "startPeriod", StartPeriod }, { "grid", grid }, { "save", Save }, { "cancel", Cancel }
};
        }
    }
}
