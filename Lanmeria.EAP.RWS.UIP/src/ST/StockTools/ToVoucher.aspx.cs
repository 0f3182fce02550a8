/*
 * A popup for choosing a target voucher type from the source voucher type in the query string. On
 * first load, Page_Load builds the option list with InitToVoucherSource. It then preselects the
 * user's last choice from session, or the first option. The OK and Cancel Ajax handlers run their
 * inner methods through ProcessPostData. OK stores the posted choice in session and returns a
 * script that sets window.returnValue and closes the window. Cancel removes the session value and
 * returns the script with an empty return value.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.SCM.Base;

namespace Lanmeria.EAP.RWS.UIP.ST.StockTools
{
    [AjaxNamespace("ToVoucher")]
    public partial class ToVoucher : PageAspx
    {
        /// <summary>
        /// The session key is per user, for example user 12 gives "vtype_12", so the remembered
        /// choice carries across opens of this popup.
        /// </summary>
        private string ToVoucherTypeCodeKey { get { return "vtype_" + SCMSystem.GetUserID().ToString(); } }

        private readonly RadioButtonList rbl_toVoucher = new RadioButtonList() { ID = "rbl_toVoucher", CssClass = "rbl_toVoucher" };

        private readonly Button btnCancel = new Button() { ID = "btnCancel", CssClass = "btn_normal", Text = "取消" };

        private string fromVoucherTypeCode = string.Empty;

        private string fromVoucherCode = string.Empty;

        private string toVoucherTypeCode = string.Empty;

        /// <summary>
        /// Filled only on the first (non-postback) load.
        /// </summary>
        private IList<ToVoucherItem> toVoucherItemSource;
        /// <summary>
        /// 页面预加载事件
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(this.rbl_toVoucher);
            this.AddControls(this.btnCancel);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjax(this.GetType());

            if (!this.IsPostBack)
            {
                this.Title = "去向单据选择界面";
                // The source type selects which target options InitToVoucherSource adds.
                fromVoucherTypeCode = Request.QueryString["voucherTypeCode"];
                fromVoucherCode = Server.UrlDecode(Request.QueryString["voucherCode"]);
                // Must run before the session lookup and binding below, which both read
                // toVoucherItemSource.
                InitToVoucherSource();
                if (TPContext.Current.Session[ToVoucherTypeCodeKey] != null)
                {
                    toVoucherTypeCode = TPContext.Current.Session[ToVoucherTypeCodeKey].ToString();
                }
                // Only visible items are bound; DataTextField and DataValueField point at the Text
                // and Value properties of ToVoucherItem.
                rbl_toVoucher.DataSource = toVoucherItemSource.Where(ele => ele.IsVisible);
                rbl_toVoucher.DataTextField = "Text";
                rbl_toVoucher.DataValueField = "Value";
                rbl_toVoucher.DataBind();
                if (!string.IsNullOrEmpty(toVoucherTypeCode)
                    && toVoucherItemSource.Any(ele => ele.IsVisible && ele.Value == toVoucherTypeCode))
                {
                    // The stored value is used only when it is among the bound options.
                    rbl_toVoucher.SelectedValue = toVoucherTypeCode;
                }
                else
                {
                    // For example, voucherTypeCode "MP05" with no stored choice binds ST1022 and
                    // ST1002 and selects ST1022.
                    rbl_toVoucher.SelectedIndex = 0;
                }
            }
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        private void InitToVoucherSource()
        {
            toVoucherItemSource = new List<ToVoucherItem>();
            // Unknown source codes leave the list empty, so no options are bound.
            switch (fromVoucherTypeCode)
            {
                case "DI15":
                    InitToVoucherForDII5(ref toVoucherItemSource);
                    break;
                case "DI20":
                    InitToVoucherForDI20(ref toVoucherItemSource);
                    break;
                case "MP05":
                    InitToVoucherForMP05(ref toVoucherItemSource);
                    break;
                case "OM05":
                    InitToVoucherForOM05(ref toVoucherItemSource);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 销售出库/成品入库/委外发料/材料出库/其他出库/委外入库/调拨
        /// </summary>
        /// <param name="dataSource"></param>
        private void LoadToVoucherSource(ref IList<ToVoucherItem> dataSource)
        {
            dataSource.Add(new ToVoucherItem { Value = "ST1021", Text = "销售出库单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1024", Text = "其他出库单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1031", Text = "调拨单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1022", Text = "材料出库单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1002", Text = "产成品入库单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1023", Text = "委外发料单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1003", Text = "委外入库单" });
        }

        /// <summary>
        /// 其他出库/调拨
        /// </summary>
        /// <param name="dataSource"></param>
        private void InitToVoucherForDII5(ref IList<ToVoucherItem> dataSource)
        {
            dataSource.Add(new ToVoucherItem { Value = "ST1024", Text = "其他出库单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1031", Text = "调拨单" });
        }

        /// <summary>
        /// 材料出库/产成品入库
        /// </summary>
        /// <param name="dataSource"></param>
        private void InitToVoucherForMP05(ref IList<ToVoucherItem> dataSource)
        {
            dataSource.Add(new ToVoucherItem { Value = "ST1022", Text = "材料出库单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1002", Text = "产成品入库单" });
        }

        /// <summary>
        /// 委外发料/委外入库
        /// </summary>
        /// <param name="dataSource"></param>
        private void InitToVoucherForOM05(ref IList<ToVoucherItem> dataSource)
        {
            dataSource.Add(new ToVoucherItem { Value = "ST1023", Text = "委外发料单" });
            dataSource.Add(new ToVoucherItem { Value = "ST1003", Text = "委外入库单" });
        }

        /// <summary>
        /// Runs btnOK_Click_Inner on the context that ProcessPostData supplies and returns that
        /// context.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            return ProcessPostData(
                ctx =>
                {
                    btnOK_Click_Inner(ctx);
                });
        }

        [AjaxMethod]
        public PageLoadContext btnOK_Click_Inner(PageLoadContext context)
        {
            try
            {
                //向session中存储单据类型
                TPContext.Current.Session[ToVoucherTypeCodeKey] = HttpContext.Current.Request.Form.Get("rbl_toVoucher");

                // JavaScriptStringEncode escapes the posted value so it stays inside the quoted
                // literal. For example, ST1024 gives
                // "window.returnValue='ST1024';window.close();".
                string closeScript = "window.returnValue='" + HttpUtility.JavaScriptStringEncode(HttpContext.Current.Request.Form.Get("rbl_toVoucher")) + "';window.close();";
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ToVoucher", closeScript, true);
                // The registered scripts are returned in context.Data for the caller to run.
                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                // 异常处理
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            // The context is returned even after a handled exception, and Data is then not set by
            // this method.
            return context;
        }

        [AjaxMethod]
        public PageLoadContext btnCancel_Click()
        {
            return ProcessPostData(
                ctx =>
                {
                    btnCancel_Click_Inner(ctx);
                });
        }

        public PageLoadContext btnCancel_Click_Inner(PageLoadContext context)
        {
            try
            {
                //移除session中存储的单据类型
                TPContext.Current.Session.Remove(ToVoucherTypeCodeKey);
                // An empty return value is how this popup reports a cancel to the window that
                // opened it.
                string closeScript = "window.returnValue='';window.close();";
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ToVoucher", closeScript, true);
                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                // 异常处理
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            return context;
        }

        /// <summary>
        /// One radio option: Value is the target voucher type code, Text is its caption.
        /// </summary>
        sealed class ToVoucherItem
        {
            public string Text { get; set; }

            public string Value { get; set; }

            public bool IsVisible
            {
                get { return isVisibleField; }
                set { isVisibleField = value; }
            }
            /// <summary>
            /// Items are visible unless IsVisible is set to false.
            /// </summary>
            private bool isVisibleField = true;
        }
    }
}
