/*
 * Hosts a search form for choosing a closing date, and clears retail data up to that date through
 * the IRetail service when the client calls the Ajax method. The search control, the lazily built
 * plan info and the SearchControlManager all use the RE_Retail_RetailDataClear search name, so the
 * manager reads the same filter items the plan describes. On the first request the ClosingDate
 * filter is preset to the last day of the previous month. btn_Clear_Click runs the work inside
 * ProcessPostData and returns the registered client scripts. Those scripts hide the loading mask
 * and show either the service message or the error.
 */
using System;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.Mvc;
using AjaxPro;
using Ufida.T.EAP.QueryExt;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Lanmeria.EAP.RWS.Base.Common;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.UIP.Base;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.UIP.Base.ExceptionHandler;
using System.Web;
using System.Web.SessionState;
using Ufida.T.RE.Interface;
using Utility = Ufida.T.BAP.Web.ExceptionHandler.Utility;

namespace Lanmeria.EAP.RWS.UIP.DR.Retail.Retail.JS
{
    public class RetailDataClear : PageAspx
    {
        private readonly SimpleSearchControl s = new SimpleSearchControl()
        {
            ID = "s",
            Align = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center,
            IsAutoValidation = true,
            SearchName = "RE_Retail_RetailDataClear",
            SearchStyle = SearchStyle.Normal,
            Visible = true,
            Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("230px"),
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("800px")
        };

        /// <summary>
        /// The service is resolved once per page instance. The as cast leaves it null if the
        /// factory returns something that is not an ISearchService.
        /// </summary>
        public ISearchService searchService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ISearchService;
        private SearchPlanInfo currentSearchPlanInfo;

        #region 页面生命周期

        protected override void Page_PreLoad()
        {
            AddControls(s);
        }
        protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// The plan is fetched on first read and cached for the life of the page instance;
        /// assigning the property replaces the cached plan.
        /// </summary>
        public SearchPlanInfo CurrentSearchPlanInfo
        {
            get
            {
                if (this.currentSearchPlanInfo == null)
                {
                    this.currentSearchPlanInfo = searchService.GetCurrentSearchPlan("RE_Retail_RetailDataClear", SearchStyle.Normal);
                }
                return this.currentSearchPlanInfo;
            }
            set
            {
                this.currentSearchPlanInfo = value;
            }
        }
        private SearchControlManager searchManager;
        /// <summary>
        /// The manager is built once, bound to the search control s and the same search name as the
        /// plan.
        /// </summary>
        protected SearchControlManager SearchManager
        {
            get
            {
                if (searchManager == null)
                {
                    searchManager = new SearchControlManager(s, "RE_Retail_RetailDataClear", SearchStyle.Normal);
                }
                return searchManager;
            }
        }

        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(RetailDataClear));
            this.InitOtherControlsData();
            if (!IsPostBack)
            {
                PlanItemInfo pl = CurrentSearchPlanInfo.SearchPlanItems["ClosingDate"];
                // Both ends of the range get the same value. With today the 15th, AddDays(1 - 15)
                // gives the 1st of this month, and AddDays(-1) then gives the last day of the
                // previous month, keeping the current time of day. ToString formats it with the
                // current culture.
                this.SearchManager.SetItemValue("ClosingDate", DateTime.Now.AddDays(1 - DateTime.Now.Day).AddDays(-1).ToString(), DateTime.Now.AddDays(1 - DateTime.Now.Day).AddDays(-1).ToString());
                SearchManager.SearchControl.ControlWidth = 200;
            }
        }

        private void InitOtherControlsData()
        {
            object title = this.GetGlobalResourceObject("RE", "RE_Retail_00001");
            if (title != null)
            {
                this.Title = title.ToString();
            }
        }

        [AjaxMethod()]
        public PageLoadContext btn_Clear_Click()
        {
            return this.ProcessPostData(ctx =>
            {
                this.btn_Clear_Click_Inner(ctx);
            });
        }

        public PageLoadContext btn_Clear_Click_Inner(PageLoadContext context)
        {
            // An empty begin value leaves ClosingDate at DateTime's default, 1 January 0001.
            // Parsing happens before the try block, so malformed text is not turned into an alert.
            string ClosingDateBegin = this.SearchManager.SearchControl.FilterControls["ClosingDate"].PlanItem.BeginValue;
            DateTime ClosingDate = new DateTime();
            if (!string.IsNullOrEmpty(ClosingDateBegin))
            {
                ClosingDate = DateTime.Parse(ClosingDateBegin);
            }

            IRetail iSCMSaleSrv = Ufida.T.EAP.Aop.ServiceFactory.getService() as IRetail;
            try
            {
                string msg = iSCMSaleSrv.ClearRetailData(ClosingDate);
                // The mask is hidden on both paths, and the service message doubles as the script
                // key for its alert.
                this.ClientScript.RegisterStartupScript(this.GetType(), "", "$T.Bap.UI.LoadingMasker.Hide();", true);
                this.ClientScript.RegisterStartupScript(this.GetType(), msg, "alertMessage('" + HttpUtility.JavaScriptStringEncode(msg) + "');", true);
            }
            catch (Exception error)
            {
                this.ClientScript.RegisterStartupScript(this.GetType(), "", "$T.Bap.UI.LoadingMasker.Hide();", true);
                // All spaces, tabs and line breaks are stripped from the error text, so "Period
                // not closed" is shown as "Periodnotclosed".
                this.ClientScript.RegisterStartupScript(this.GetType(), "RE_Retail_ClearFail", "$T.Bap.UI.MessageBox.Alert($T.Locale.Get('BAP', 'Warning'), \"" + HttpUtility.JavaScriptStringEncode(error.Message.Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "")) + "\", null, null);", true);
            }
            // The registered startup scripts are returned in context.Data for the Ajax caller.
            context.Data = this.Page.ClientScript.Scripts;
            return context;
        }
    }
}
