/*
 * Hosts a report page made of a hidden two-tab strip, a multipage with report and chart views, a
 * report viewer and a voucher container. Page_PreLoad builds and registers these controls.
 * Page_Load then wraps this page and the current HTTP context in a request context, has a report
 * controller factory create a controller from it and executes it. Unlike the TongPage-based pages,
 * this class overrides neither ViewName nor CollectControls. All request handling beyond control
 * setup happens in that controller execution.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Cache;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System;
using System.Drawing;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.Report.Control;
using Ufida.T.EAP.WebControls;
using Unit = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit;

using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Base.Services;
using Ufida.T.BAP.DTO;
using Ufida.T.BAP.Web.Service;
using Ufida.T.BAP.Web.Manager;


using AjaxPro;
using Ufida.T.EAP.DataStruct.DataCache;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO;
using Lanmeria.EAP.Base.Utils;
using Ufida.T.EAP.Message.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Interface.Voucher;
using Ufida.T.EAP.Aop;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Message.DTO;
using Ufida.T.BAP.Base.Util;
using Ufida.T.SD.Interface;
using Ufida.T.SD.DTO;
using Ufida.T.EAP.QueryExt.DTO;
using Lanmeria.EAP.TSystem.Web.UI.Exceptions;
using Lanmeria.EAP.RWS.Base.Core;
using Ufida.T.EAP.AopBase;
using Ufida.T.AA.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.AA.DTO;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.QueryExt.Web;
using Ufida.T.BAP.Web.BaseInfo;

using Ufida.T.AA.Web.AA;
using Ufida.T.SM.Login.UIP_RWS;
using Ufida.T.EAP.Privilege.Interface;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Base.Method;
using Ufida.T.EAP.Privilege.UIP_RWS;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BaseInfo.AA.QueryForm;

namespace Lanmeria.EAP.RWS.UIP.BAPView
{
    public class ReportBasic : PageAspx
    {
        #region Controls
        /// <summary>
        /// MultiPageID links the strip to ReportMultiPage1 by ID string, so the two IDs must stay
        /// in step. Index 0 starts on the report tab, and OnClientTabSelecting names the client
        /// function called on tab selection.
        /// </summary>
        private readonly TabStrip ReportTabStrip1 = new TabStrip()
        {
            ID = "ReportTabStrip1",
            Skin = "Ufida",
            MultiPageID = "ReportMultiPage1",
            SelectedIndex = 0,
            Align = TabStripAlign.Left,
            Width = new Unit("100%"),
            Height = new Unit("100%"),
            BorderWidth = new Unit(0),
            OnClientTabSelecting = "OnTabSelecting",
            BackColor = ColorTranslator.FromHtml("#f9f9f9")
        };

        /// <summary>
        /// SelectedIndex 0 matches the strip, so pvReport, the first view added, is the one
        /// selected at start.
        /// </summary>
        private readonly MultiPage ReportMultiPage1 = new MultiPage()
        {
            ID = "ReportMultiPage1",
            SelectedIndex = 0,
            BackColor = ColorTranslator.FromHtml("#f9f9f9")
        };

        private readonly Tab tabReport = new Tab()
        {
            ID = "tabReport",
            Width = new Unit("70px"),
            Value = "tabReport"
        };

        private readonly Tab tabChart = new Tab()
        {
            ID = "tabChart",
            Width = new Unit("70px"),
            Value = "tabChart"
        };

        private readonly PageView pvReport = new PageView
        {
            ID = "pvReport",
            Width = new Unit("98%"),
            Height = new Unit("98%")
        };

        private readonly PageView pvChart = new PageView
        {
            ID = "pvChart",
            Width = new Unit("98%"),
            Height = new Unit("98%")
        };

        private readonly TongReportViewer ReportViewer1 = new TongReportViewer() { ID = "ReportViewer1", Width = new Unit("100%"), Height = new Unit("370") };
        private readonly HtmlGenericControl divReportVoucherContainer = new HtmlGenericControl("div") { ID = "divReportVoucherContainer" };
        #endregion

        #region Methods
        protected override void Page_PreLoad()
        {
            // The strip is emitted with autopostback set to false and hidden by inline
            // display:none, though it is still added to the page.
            this.ReportTabStrip1.Attributes["autopostback"] = "false";
            this.ReportTabStrip1.AddStyle("display: none;");
            // Tabs and page views are added in matching order, so tab index 0 pairs with pvReport
            // and index 1 with pvChart. Reordering one list without the other would mismatch them.
            this.ReportTabStrip1.Tabs.Add(tabReport);
            this.ReportTabStrip1.Tabs.Add(tabChart);
            this.AddControls(this.ReportTabStrip1);

            // The renderselectedpageonly attribute is set to true before the two views are added.
            this.ReportMultiPage1.Attributes["renderselectedpageonly"] = "true";
            this.ReportMultiPage1.PageViews.Add(pvReport);
            this.ReportMultiPage1.PageViews.Add(pvChart);
            this.AddControls(this.ReportMultiPage1);

            // Captions come from the Report resource set. Setting them after the tabs were added
            // still works because the strip holds these same Tab instances.
            this.tabReport.Text = this.GetGlobalResourceObject("Report", "Report3091");
            this.tabChart.Text = this.GetGlobalResourceObject("Report", "Report3092");

            this.AddControls(ReportViewer1);
            this.AddControls(divReportVoucherContainer);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The request context carries both this page and HttpContext.Current. The factory
            // builds the controller from it, and Execute runs synchronously inside Page_Load,
            // after Page_PreLoad has registered the controls.
            Ufida.T.BAP.Web.MVC.RequestContext context = new Ufida.T.BAP.Web.MVC.RequestContext(this, System.Web.HttpContext.Current);
            var factory = new Ufida.T.BAP.Web.Report.TReportControllerFactory();
            var controller = factory.CreateController(context);

            controller.Execute(context);
        }

        #endregion
    }
}
