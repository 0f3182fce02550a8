/*
 * Runs the dialog that changes a member's card. Page_PreLoad adds the form, the voucher container
 * and three buttons. Page_Load then sets the button texts, builds the voucher layout, fills it
 * with the member's current card data for the request's id and ts, and registers the page for
 * AjaxPro. The client's OK button calls btnOK_Click over Ajax, which reads the edited voucher back
 * into a MemberChangeCardDTO and saves it through the change-card service. It then registers a
 * startup script that sets window.returnValue to the new card code, code and Ts. The other Ajax
 * methods read an account option and turn a card number into a member code for the client script.
 */
using System;
namespace Lanmeria.EAP.RWS.UIP.BaseInfo.DR.Member
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Extensions;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System.Linq;
    using Ufida.T.AA.DR.DTO;
    using Ufida.T.AA.DR.Interface;
    using Ufida.T.BAP.Web;
    using Ufida.T.BAP.Web.ExceptionHandler;
    using Ufida.T.BAP.Web.Util;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.EAP.SystemObject;
    using Ufida.T.EAP.WebController;
    using Ufida.T.SM.AccountInfo.DTO;
    using Ufida.T.SM.AccountOption.Interface;
    using Ufida.T.UIP.Base.ExceptionHandler;
    [AjaxNamespace("MemberChangeCard")]
    public class ChangeCard : PageAspx
    {
        /// <summary>
        /// Created in InitControl; SetMemberChangeCard writes the loaded DTO into it and
        /// BtnOK_Click reads the edited DTO back, so InitControl must run before either.
        /// </summary>
        public VoucherHelper voucherHelper;
        public VoucherInfo voucherInfo;
        private readonly HtmlForm form1 = new HtmlForm { ID = "form1" };
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        /// <summary>
        /// UseSubmitBehavior is false and the click runs the client ReadCard() handler; InitCulture
        /// sets whether the button is visible from an account option.
        /// </summary>
        private readonly Button btnReadCard = new Button
        {
            ID = "btnReadCard",
            CssClass = "btn_normal",
            AccessKey = "B",
            OnClientClick = "return ReadCard();",
            UseSubmitBehavior = false
        };
        /// <summary>
        /// This button keeps submit behaviour; the value returned by the client DataCheck() decides
        /// whether the click goes on.
        /// </summary>
        private readonly Button btnOK = new Button
        {
            ID = "btnOK",
            CssClass = "btn_normal",
            AccessKey = "o",
            OnClientClick = "return DataCheck();"

        };
        private readonly Button btnCancle = new Button
        {
            ID = "btnCancle",
            CssClass = "btn_normal",
            AccessKey = "c",
            UseSubmitBehavior = false,
            OnClientClick = "return btnCancel_Click();"
        };
        /// <summary>
        /// Resolved once per page instance by the field initializer and shared by
        /// SetMemberChangeCard and BtnOK_Click.
        /// </summary>
        private IMemberChangeCard memberChangeCardService = ServiceFactory.getService() as IMemberChangeCard;

        /// <summary>
        /// The controls are added before Page_Load, so InitCulture and InitControl can later set
        /// their texts and fill the voucher container.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(form1);
            voucherContainer.AddStyle("height: 300px; overflow: visible");
            this.AddControls(voucherContainer);
            this.AddControls(btnReadCard);
            this.AddControls(btnOK);
            this.AddControls(btnCancle);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitControl must come before SetMemberChangeCard, because SetMemberChangeCard writes
            // into the voucherHelper that InitControl creates.
            this.InitCulture();
            this.RegisterEvent();
            this.InitControl();
            this.SetMemberChangeCard();
            Utility_RWS.RegisterTypeForAjax(this.GetType());
        }

        /// <summary>初始化界面语言 </summary>
        private void InitCulture()
        {
            // The title lookup calls ToString without a null check, so a missing resource throws
            // here. The button texts below are simply skipped when their resources are missing.
            base.Title = GetGlobalResourceObject("AADR", "AADR_Member_00004").ToString();
            var btnReadCardText = GetGlobalResourceObject("AADR", "btnReadCard");
            if (btnReadCardText != null)
            {
                btnReadCard.Text = btnReadCardText.ToString();
                btnReadCard.ToolTip = btnReadCardText.ToString() + "(Alt+B)";
                // Visibility is only decided when the button's text resource exists. The button
                // shows only when the RE/ICCardServer option equals "1"; any other value hides it,
                // including the empty string returned for a missing option.
                if(GetICAccinformation("RE", "ICCardServer") == "1")
                {
                    btnReadCard.Visible = true;
                }
                else
                {
                    btnReadCard.Visible = false;
                }
            }
            var btnOKText = GetGlobalResourceObject("UA", "btnOK");
            if (btnOKText != null)
            {
                btnOK.Text = btnOKText.ToString();
                btnOK.ToolTip = btnOKText.ToString() + "(Alt+O)";
            }
            var btnCancelText = GetGlobalResourceObject("UA", "btnCancel");
            if (btnCancelText != null)
            {
                btnCancle.Text = btnCancelText.ToString();
                btnCancle.ToolTip = btnCancelText.ToString() + "(Alt+C)";
            }

        }
        /// <summary>注册回调事件</summary>
        protected void RegisterEvent()
        {
            // Sets the cancel button's client handler again, to the same btnCancel_Click call
            // given in its field initializer.
            btnCancle.OnClientClick = "return btnCancel_Click()";
        }

        /// <summary>
        /// Ajax entry point for the OK button; it runs the overload below inside ProcessPostData
        /// with the context that method supplies.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            return this.ProcessPostData(ctx =>
            {
                this.BtnOK_Click(ctx);
            });
        }

        /// <summary>
        /// Sets Code to "0" for success and "999" when the save fails. Data is set to the page's
        /// client script collection, and the success and failure paths both answer by registering
        /// startup scripts.
        /// </summary>
        public PageLoadContext BtnOK_Click(PageLoadContext context)
        {
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            try
            {
                // The voucher's edited values are read back as a MemberChangeCardDTO, and Create
                // saves the card change. An exception from either step goes to the catch block,
                // and then no return-value script is registered.
                MemberChangeCardDTO memberChangeCardDTO = voucherHelper.GetDTO() as MemberChangeCardDTO;
                memberChangeCardService.Create(memberChangeCardDTO);
                // Backslashes are escaped before quotes so the added escape characters are not
                // doubled again. For example, a card code a'b becomes a\'b inside the
                // single-quoted JavaScript literal.
                ClientScript.RegisterStartupScript(GetType(), "__CloseWindow", "window.returnValue = eval({CardCode:'" + memberChangeCardDTO.NewCardCode.Replace("\\", "\\\\").Replace("'", "\\'") + "',Code:'" + memberChangeCardDTO.NewCode.Replace("\\", "\\\\").Replace("'", "\\'") + "',Ts:'" + memberChangeCardDTO.Member.Ts + "'})");
            }
            catch (Exception ex)
            {
                string message = ExceptionHandlerEngine.GetMessage(ex);
                // A null message becomes empty. Backslash, quote, CR and LF are escaped so the
                // text fits in one single-quoted JavaScript string.
                string safeMessage = (message ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + safeMessage + "');", true);
                // After the alert is registered, the platform handler also handles the exception,
                // and the raw exception message goes back in context.Message.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }

        protected void InitControl()
        {
            voucherHelper = new VoucherHelper(voucherContainer, "MemberChangeCard");
            voucherHelper.LoadVoucher();
            voucherInfo = voucherHelper.Voucher;

            HelpControl.PutContainer(form1, Request.Url.ToString());

            // These voucher label fields are made read-only in both add and edit mode. All other
            // label controls keep their own settings.
            var readOnlyControls = new[] { "Member_Code", "Member_Name", "Member_CardCode", "Member_IdentificationCode", "HandPerson" };
            foreach (var labelControlInfo in voucherInfo.LabelControls)
            {
                if (readOnlyControls.Contains(labelControlInfo.Name))
                {
                    labelControlInfo.AddReadOnly = true;
                    labelControlInfo.EditReadOnly = true;
                }
            }

            ClientScript.RegisterStartupScript(GetType(), "__hiddenHelp", "<script>setNewCodeBlur();</script>");
        }

        #region 改卡

        private MemberDTO GetMemberDTO()
        {
            // Request[...] looks in the query string, form, cookies and server variables; a
            // missing id or ts gives null.
            return new MemberDTO() { ID = Request["id"], Ts = Request["ts"] };
        }

        /// <summary>
        /// 设置会员卡信息
        /// </summary>
        private void SetMemberChangeCard()
        {
            // A failure while loading is passed to the platform exception handler instead of
            // stopping the page, so the voucher stays unfilled.
            try
            {
                var memberDTO = GetMemberDTO();
                var dto = memberChangeCardService.GetInstance(memberDTO);
                voucherHelper.SetDTO(dto);
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }

        }
        #endregion

        #region 读卡
        /// <summary>
        /// 获取业务参数中读卡参数值
        /// </summary>
        /// <param name="sysID"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string GetICAccinformation(string sysID, string name)
        {
            // Returns the option's Value, or an empty string when the service returns nothing or
            // an object that is not an AccInformationDTO.
            IAccountOptionService svr = ServiceFactory.getService() as IAccountOptionService;
            AccInformationDTO paravalue = svr.GetAccountInfo(sysID, name) as AccInformationDTO;
            if (paravalue != null)
            {
                return paravalue.Value;
            }
            return string.Empty;
        }
        #endregion
        #region 通过会员卡号获取会员编码

        [AjaxMethod]
        public string GetMemberCodeFromCardCode(string cardcode)
        {
            // Null or empty input is returned unchanged. When no member has this card number, the
            // input itself is returned, so the caller always gets either a member code or what it
            // sent.
            if (string.IsNullOrEmpty(cardcode)) { return cardcode; }
            IMember svr = ServiceFactory.getService() as IMember;
            bool exist = svr.CheckExistByMemberCard(cardcode);
            String membercode = string.Empty;
            if (exist)
            {
                membercode = svr.GetMemberCodeFromCardCode(cardcode);
            }
            else
            {
                membercode = cardcode;
            }
            return membercode;
        }

        #endregion
    }
}
