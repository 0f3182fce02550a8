/*
 * Shows a dialog for clearing member points. It holds a voucher form bound to "IntegralClearDTO"
 * inside a div, plus a hidden field and OK and Cancel buttons. Page_PreLoad adds these controls to
 * the page. Page_Load then sets localized texts, wires the buttons, builds the voucher, emits the
 * script tags, fills the voucher with a fresh DTO and registers the page with AjaxPro. The client
 * script calls the two AJAX methods to check the data and to run the clearing. Both methods turn
 * the search-style string into a SearchStyle value before calling the services.
 */
namespace Lanmeria.EAP.RWS.UIP.DR.Member.MemberIntegral
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using Ufida.T.ME.DTO;
    using Ufida.T.ME.Interface;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.QueryExt.DTO;
    using Ufida.T.BAP.Web.Util;
    using Ufida.T.EAP.WebController;
    using Ufida.T.BAP.Base;
    using Ufida.T.EAP.SystemObject;
    using Ufida.T.UIP.Base;
    using WebControl = System.Web.UI.WebControls.WebControl;

    /// <summary>
    /// Client script reaches DataCheck and IntegralClear_RWS under this namespace name.
    /// </summary>
    [AjaxNamespace("MemberIntegralClear")]
    public class IntegralClear : PageAspx
    {
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        private readonly HiddenField ids = new HiddenField { ID = "ids", Value = "" };
        /// <summary>
        /// Because OnClientClick is "return ValidatorVoucher();", a false result from that function
        /// cancels the postback, so btnOK_Click does not run.
        /// </summary>
        private readonly Button btnOK = new Button { ID = "btnOK", CssClass = "btn_normal", OnClientClick = "return ValidatorVoucher();", AccessKey = "o" };
        /// <summary>
        /// With UseSubmitBehavior off, the button is not rendered as a submit button; RegisterEvent
        /// gives it only a client-side handler.
        /// </summary>
        private readonly Button btnCancle = new Button { ID = "btnCancle", CssClass = "btn_normal", AccessKey = "c", UseSubmitBehavior = false };

        /// <summary>
        /// Created anew by InitControl on every request; InitInstance and btnOK_Click rely on it
        /// being set.
        /// </summary>
        public VoucherHelper voucherHelper;
        public VoucherInfo voucherInfo;

        protected override void Page_PreLoad()
        {
            this.voucherContainer.AddStyle("height: 300px;overflow:visible");
            this.AddControls(voucherContainer);
            this.AddControls(ids);
            this.AddControls(btnOK);
            this.AddControls(btnCancle);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// The order matters: InitControl creates voucherHelper, which InitInstance then fills, so
        /// swapping those two calls would dereference null.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitCulture();
            RegisterEvent();
            InitControl();
            RegisterJs();
            InitInstance();
            Utility_RWS.RegisterTypeForAjax(this.GetType());
        }

        /// <summary>
        /// 国际化
        /// </summary>
        private void InitCulture()
        {
            // The title calls ToString without a null check, so a missing ME resource key throws;
            // the button texts below keep their defaults when a key is missing.
            this.Title = GetGlobalResourceObject("ME", "ME_IntegralClear_00001").ToString();

            object okText = GetGlobalResourceObject("UA", "btnOK");
            if (okText != null)
            {
                btnOK.Text = okText.ToString();
                btnOK.ToolTip = okText.ToString() + "(Alt+O)";
            }
            object cancelText = GetGlobalResourceObject("UA", "btnCancel");
            if (cancelText != null)
            {
                btnCancle.Text = cancelText.ToString();
                btnCancle.ToolTip = cancelText.ToString() + "(Alt+C)";
            }
        }

        protected void RegisterEvent()
        {
            this.btnOK.Click += new EventHandler(btnOK_Click);
            // Cancel gets no server Click handler; closing or cancelling is left entirely to the
            // client function.
            this.btnCancle.OnClientClick = "return btnCancel_Click()";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                IMemberIntegral iMemberIntegral = ServiceFactory.getService() as IMemberIntegral;

                voucherHelper.GetDTO();

                foreach (WebControl ctrl in voucherHelper.WebVoucher.WebControls)
                {
                    if (ctrl is RadioButton)
                    {
                        bool isAll = (ctrl as RadioButton).Checked;
                    }
                }
                // The startup script sets window.returnValue to true before closing, so the window
                // that opened the dialog sees true.
                ClientScript.RegisterStartupScript(this.GetType(), "__CloseWindow", "<script>window.returnValue = true; window.close()</script>");
            }
            catch (Exception ex)
            {

                // The factory picks a handler by exception type, and that handler acts on this
                // page.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);//错误处理    

            }
        }

        /// <summary>
        /// Any searchStyle other than the text of SearchStyle.Simple, including null, becomes
        /// Complex. With isClearAll the clear is run by query, and ids is not used.
        /// </summary>
        [AjaxMethod]
        public bool IntegralClear_RWS(string[] ids, IntegralClearDTO dto, bool isClearAll, string searchStyle)
        {

            IIntegralClear iIntegralClear = ServiceFactory.getService() as IIntegralClear;

            SearchStyle romSearchStyle = new SearchStyle();
            if (searchStyle == SearchStyle.Simple.ToString())
            {
                romSearchStyle = SearchStyle.Simple;
            }
            else
            {
                romSearchStyle = SearchStyle.Complex;
            }

            //把清零起止日期和清零截止日期的时间部分移到当天末尾
            dto.OprateDate = dto.OprateDate.AddDays(0.9999884366989136);
            dto.ClearDate = dto.ClearDate.AddDays(0.9999884366989136);

            // Both dates now carry a time just under one day past their original value; for
            // example, a midnight date stays on the same calendar day, near its end.
            if (isClearAll)
            {
                iIntegralClear.IntegralClearAllQuery(dto, romSearchStyle);
            }
            else
            {
                try
                {
                    iIntegralClear.IntegralClear(ids, dto);

                }
                catch (Exception)
                {
                    return true;
                }


                return false;
            }

            return false;

        }

        /// <summary>
        /// Uses the same style mapping as IntegralClear_RWS and returns the service's check result
        /// unchanged, either for all members or only for the given ids.
        /// </summary>
        [AjaxMethod]
        public bool DataCheck(string[] ids, bool isClearAll, string searchStyle)
        {
            IMemberIntegral iMemberIntegral = ServiceFactory.getService() as IMemberIntegral;

            SearchStyle romSearchStyle = new SearchStyle();

            if (searchStyle == SearchStyle.Simple.ToString())
            {
                romSearchStyle = SearchStyle.Simple;
            }
            else
            {
                romSearchStyle = SearchStyle.Complex;
            }

            if (isClearAll)
            {
                return iMemberIntegral.MemberStateAllDataCheck(romSearchStyle);
            }
            else
            {
                return iMemberIntegral.MemberStateSelectDataCheck(ids, romSearchStyle);
            }

        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        protected void InitControl()
        {
            // The voucher is rendered inside voucherContainer. OnValueChange names the client
            // function to call when a voucher field changes.
            voucherHelper = new VoucherHelper(this.voucherContainer, "IntegralClearDTO");
            voucherHelper.LoadVoucher();
            this.voucherInfo = this.voucherHelper.Voucher;
            this.voucherInfo.OnValueChange = "OnRefChangedHandler";

            //初始化隐藏帮助
            HelpControl.PutContainer(this.Form, Request.Url.ToString());
            // Hides the help image container that HelpControl placed into the form.
            base.ClientScript.RegisterStartupScript(base.GetType(), "__hiddenHelp", "<script>document.getElementById('imgHelpContainer').style.display = 'none';</script>");
        }

        /// <summary>
        /// 注册js
        /// </summary>
        protected void RegisterJs()
        {
            // The two scripts use distinct keys, so both are emitted: first the page script, then
            // the resource script.
            base.ClientScript.RegisterStartupScript(base.GetType(), "__IntegalClear", "<script type='text/javascript' src='JS/IntegralClear_RWS.js'></script>");
            base.ClientScript.RegisterStartupScript(base.GetType(), "__IntegalClearresx", "<script type='text/javascript' src='../JS/ME-resx.js'></script>");
        }

        /// <summary>
        /// 初始化页面实例
        /// </summary>
        protected void InitInstance()
        {
            IIntegralClear iIntegralClear = ServiceFactory.getService() as IIntegralClear;
            // GetInstance(null) supplies the starting DTO. RadioButton2 is checked before SetDTO
            // loads that DTO into the voucher.
            IntegralClearDTO integralClearDTO = iIntegralClear.GetInstance(null);

            foreach (WebControl ctrl in voucherHelper.WebVoucher.WebControls)
            {
                if (ctrl is RadioButton && ctrl.ID == "RadioButton2")
                {
                    (ctrl as RadioButton).Checked = true;
                }
            }
            voucherHelper.SetDTO(integralClearDTO);
        }
    }
}
