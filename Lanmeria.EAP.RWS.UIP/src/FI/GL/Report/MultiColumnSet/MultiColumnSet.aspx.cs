/*
 * Hosts the multi-column setting voucher and its action buttons, and exposes them through
 * IGetMultiColumnSetControl so code holding that interface can reach the controls. Page_PreLoad
 * adds the voucher and six buttons. On every request, Page_Load loads the "MultiColumnSet" voucher
 * layout for MultiColumnSetDTO, fixes the first grid's height and keeps the report save buttons
 * hidden for PC callers.
 */
using System;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Web;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.FileHandle.DTO;
using Ufida.T.GL.UIP;
using Ufida.T.GL.DTO.MultiColumnSet;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Abstractions;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.Report.MultiColumnSet
{
    public class MultiColumnSet : MultiColumnSetController, IGetMultiColumnSetControl
    {
        #region redevelopment code

        private readonly WebVoucher WebVoucher1 = new WebVoucher() { ID = "WebVoucher1", Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("400px"), Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("660px"), AutoSetFocus = false };
        /// <summary>
        /// View state is off for all six buttons, so any property changed at runtime, such as
        /// Visible, must be set again on each request.
        /// </summary>
        private readonly Button AutoGenerate = new Button() { ID = "AutoGenerate", EnableViewState = false };
        private readonly Button PreviewForm = new Button() { ID = "PreviewForm", EnableViewState = false };
        /// <summary>
        /// Report_Save and Report_SaveAs start hidden; nothing shown here makes them visible.
        /// </summary>
        private readonly Button Report_Save = new Button() { ID = "Report_Save", Visible = false, EnableViewState = false };
        private readonly Button Report_SaveAs = new Button() { ID = "Report_SaveAs", Visible = false, EnableViewState = false };
        private readonly Button Save = new Button() { ID = "Save", EnableViewState = false };
        private readonly Button Exit = new Button() { ID = "Exit", EnableViewState = false };
        protected override void Page_PreLoad()
        {
            this.AddControls(WebVoucher1);
            this.AutoGenerate.Attributes["class"] = "btn_normal";
            this.AutoGenerate.AddStyle("width:68px;");
            this.AddControls(AutoGenerate);
            this.PreviewForm.Attributes["class"] = "btn_normal";
            this.PreviewForm.AddStyle("width:68px;");
            this.AddControls(PreviewForm);
            this.Report_Save.Attributes["class"] = "btn_normal";
            this.AddControls(Report_Save);
            this.Report_SaveAs.Attributes["class"] = "btn_normal";
            this.AddControls(Report_SaveAs);
            this.Save.Attributes["class"] = "btn_normal";
            this.AddControls(Save);
            this.Exit.Attributes["class"] = "btn_normal";
            this.AddControls(Exit);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #endregion

        #region 全局变量

        /// <summary>
        /// Rebuilt in Page_Load on every request, postbacks included, since Page_Load has no
        /// IsPostBack check.
        /// </summary>
        private VoucherHelper vh;

        #endregion

        #region 事件

        protected void Page_Load(object sender, EventArgs e)
        {
            vh = new VoucherHelper(WebVoucher1, typeof(MultiColumnSetDTO));
            vh.LoadVoucher("MultiColumnSet");
            // Grids[0] assumes the loaded layout has at least one grid; with none, the index
            // throws.
            WebVoucher1.Grids[0].Attributes.Add("TableFixedHeight", "330");
            // The comparison goes through ToUpper, so "pc" and "Pc" also match; a missing
            // fromWhere skips the block.
            if (Request.QueryString["fromWhere"] != null && Request.QueryString["fromWhere"].ToString().ToUpper() == "PC")
            {
                BtnReport_Save.Visible = false;
                BtnReport_SaveAs.Visible = false;
            }
        }
        #endregion

        #region IGetMultiColumnSetControl 成员

        /// <summary>
        /// Each property returns the field built in this class, so the interface hands out the same
        /// control instances that Page_PreLoad added to the page.
        /// </summary>
        public WebVoucher Voucher
        {
            get
            {
                return WebVoucher1;
            }
        }

        public Button BtnAutoGenerate
        {
            get
            {
                return AutoGenerate;
            }
        }

        public Button BtnPreviewForm
        {
            get
            {
                return PreviewForm;
            }
        }

        public Button BtnReport_Save
        {
            get
            {
                return Report_Save;
            }
        }

        public Button BtnReport_SaveAs
        {
            get
            {
                return Report_SaveAs;
            }
        }

        public Button BtnSave
        {
            get
            {
                return Save;
            }
        }

        public Button BtnExit
        {
            get
            {
                return Exit;
            }
        }

        #endregion
    }
}
