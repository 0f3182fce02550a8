/*
 * Shows a voucher header whose layout is named by the VoucherName query parameter, with a column
 * selector and two buttons, and prepares an import template limited to the chosen column.
 * Page_Load turns off caching, registers the page for AjaxPro calls and binds the layout through
 * VoucherHelper against InventoryDTO. The AjaxPro click method goes through ProcessPostData to the
 * overload that reads the selector, resolves it to an enum item code and changes label visibility
 * in a freshly loaded VoucherInfo. That VoucherInfo is put in the session under a per-user key,
 * and a startup script carrying the template URL is registered. The returned context carries the
 * result code and message.
 */
using System;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.WebComponents;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls.DataVisualization.Charting;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Enums;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Security;
using Lanmeria.EAP.RWS.UIP._Common;
using System.Web;

using Ufida.T.EAP.Interface;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls;
using Ufida.T.UIP.Base.ExceptionHandler;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.AA.DTO;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo
{
    /// <summary>
    /// 按所选列下载导入模板
    /// </summary>
    [AjaxPro.AjaxNamespace("ColumnImport")]
    public class ColumnImport : PageAspx
    {
        /// <summary>
        /// Created anew in every Page_Load; the click handler reads values from WebVoucher1
        /// directly rather than through it.
        /// </summary>
        private VoucherHelper vh;
        PrivilegeManager privilegeManager = new PrivilegeManager();
        private SearchControlManager scm;
        IEnumService enumService = ServiceFactory.getService() as IEnumService;
        IVoucherService voucherInfoService = ServiceFactory.getService() as IVoucherService;
        #region 控件集合




        /// <summary>
        /// Only the head section is shown, with table, title, foot and popup toolbar turned off.
        /// The ImportColumnNameEnum selector read on click is one of those head fields.
        /// </summary>
        private readonly WebVoucher WebVoucher1 = new WebVoucher
        {
            ID = "WebVoucher1",
            ShowPopToolBar = false,
            LabelAlignment = WebVoucher.EnumAlignment.right, //表头中参照的对齐方式
            ShowTable = false,
            ShowTitle = false,
            ShowFoot = false,
            ShowHead = true
        };

        /// <summary>
        /// The click goes ahead only when the client Check function returns true.
        /// </summary>
        private readonly Button DownLoadTempButton = new Button
        {
            ID = "DownLoadTempButton",
            OnClientClick = "return Check()",
            Width = Unit.Parse("50px"),
            CssClass = "btn_normal",
        };
        private readonly Button CancelButton = new Button
        {
            ID = "CancelButton",
            OnClientClick = "javascript:return ClickCancel();",
            Width = Unit.Parse("50px"),
            CssClass = "btn_normal",
        };

        #endregion 控件集合

        #region 页面事件

        /// <summary>
        /// Controls are added here so they exist before Page_Load binds the voucher and sets the
        /// button texts. The order of adding gives their order on the page: voucher, download,
        /// cancel.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(WebVoucher1);
            DownLoadTempButton.AddStyle("margin-bottom: 10px; margin-left: 250px; margin-top:25px;");
            AddControls(DownLoadTempButton);
            CancelButton.AddStyle("margin-bottom: 10px; margin-left: 8px");
            AddControls(CancelButton);


        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// The voucher layout is named by the VoucherName query parameter, so the page serves any
        /// voucher that passes it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            var vname = Request.QueryString["VoucherName"];
            // The expiry is set a day in the past both absolutely and through the cache policy,
            // together with no-cache and no-store. The browser therefore requests the page again
            // each time.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
            // Without this registration the client script cannot call the AjaxMethod below.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());

            vh = new VoucherHelper(WebVoucher1, typeof(InventoryDTO));
            VoucherHelper.Refresh();
            vh.LoadVoucher(vname);
            // Both texts come from the AA global resources; a missing key makes ToString throw
            // here.
            DownLoadTempButton.Text = this.GetGlobalResourceObject("AA", "AA_ExecuteBatchUpdate").ToString();
            CancelButton.Text = this.GetGlobalResourceObject("AA", "AA_ReplacePartner_Cancel").ToString();
        }

        #endregion 页面事件

        #region 按钮点击

        [AjaxPro.AjaxMethod]
        public PageLoadContext DownLoadTempButton_Click()
        {
            // The lambda drops the overload's return value, so its result reaches the caller only
            // through changes made to the context object.
            return ProcessPostData(ctx => { DownLoadTempButton_Click(ctx); });
        }


        /// <summary>
        /// Hides every label control except the one matching the chosen column, then stores the
        /// result in the session for the template download page.
        /// </summary>
        public PageLoadContext DownLoadTempButton_Click(PageLoadContext context)
        {
            // Code "0" is the success value; the catch block below changes it to "999".
            context.Code = "0";
            context.Data = Page.ClientScript.Scripts;
            try
            {
                var vname = Request.QueryString["VoucherName"];

                IEnumService enumService = ServiceFactory.getService() as IEnumService;
                IVoucherService voucherInfoService = ServiceFactory.getService() as IVoucherService;
                // If the selector has no value, Value is null and ToString throws. The catch below
                // turns that into code "999".
                var SelectedValue = WebVoucher1.getLabelControlByID("ImportColumnNameEnum").Value.ToString();

                // The item's Code is what label names are compared with. For example, a code of
                // "Name" keeps a control named "name" visible.
                var returnvalue = enumService.getEnumItem(SelectedValue);
                var returnCode = returnvalue.Code;
                // Loaded by the same query parameter that Page_Load used to show the layout.
                VoucherInfo voucherInfo = voucherInfoService.getVoucherInfo(vname);
                for (int i = 0; i < voucherInfo.LabelControls.Count; i++)
                {
                    // Matching ignores case, because the enum item code and the control name can
                    // differ in case.
                    if (voucherInfo.LabelControls[i].Name.ToString().ToLower() == returnCode.ToLower())
                    {
                        voucherInfo.LabelControls[i].Visible = true;
                    }
                    else
                    {
                        // The column selector control is never hidden, so it stays present in the
                        // stored layout.
                        if (voucherInfo.LabelControls[i].Name.ToString() != "ImportColumnNameEnum")
                        {
                            voucherInfo.LabelControls[i].Visible = false;
                        }

                    }

                }


                // With no user in context, info is null and building the session key throws, which
                // the catch reports as "999".
                var info = TPContext.Current.User as UserInfo;
                // The key combines the voucher name, "selectedColumn" and the user ID, so each
                // user and voucher keeps its own column choice.
                TPContext.Current.Session[vname + "selectedColumn" + info.UserID] = voucherInfo;
                var scheme = HttpContext.Current.Request.Url.Scheme;
                var authority = HttpContext.Current.Request.Url.Authority;
                var appPath = HttpContext.Current.Request.ApplicationPath;
                // Only a relative URL is sent; scheme, authority and application path are read but
                // not used in it.
                var url = "UA/ImportExport/DownloadTemplate.aspx?voucherName=" + HttpUtility.UrlEncode(vname);
                ClientScript.RegisterStartupScript(GetType(), "href", url, true);
            }
            catch (Exception ex)
            {
                // The shared exception handler runs against the page first. The context is then
                // marked failed and carries the exception message to the client.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }

            // Returned on both paths; only Code and Message differ after a failure.
            return context;
        }



        #endregion 按钮点击
    }
}
