/*
 * Serves the member password-change dialog. Page_PreLoad adds the OK and cancel input buttons, and
 * Page_Load sets their texts and registers the page for AjaxPro. Page_LoadComplete writes the
 * request's id and ts and several localized strings into page elements by ID. The password check
 * and the change itself are done by the member service, through the two Ajax methods the client
 * calls with a MemberDTO.
 */
namespace Lanmeria.EAP.RWS.UIP.BaseInfo.DR.Member
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using System;
    using Ufida.T.AA.DR.DTO;
    using Ufida.T.AA.DR.Interface;
    using Ufida.T.BAP.Web.ExceptionHandler;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.ErrorInfo;
    [AjaxNamespace("MemberChangePwd")]
    public class ChangePassword : PageAspx
    {
        /// <summary>
        /// Plain HTML input buttons, so the page attaches no server click handler to them;
        /// InitCulture sets their labels and titles.
        /// </summary>
        private readonly HtmlInputButton btnOK = new HtmlInputButton() { Name = "btnOK", ID = "btnOK" };
        private readonly HtmlInputButton btnCancle = new HtmlInputButton() { Name = "btnCancle", ID = "btnCancle" };

        protected override void Page_PreLoad()
        {
            btnOK.Attributes["class"] = "btn_normal";
            this.AddControls(btnOK);
            btnCancle.Attributes["class"] = "btn_normal";
            this.AddControls(btnCancle);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each ReplaceTextResult carries the text for the element with the given Id. The id
            // and ts values are copied from the request unchanged, and a missing value is passed
            // on as null.
            context.AddResults(new ReplaceTextResult { Id = "Requestid", Text = Request["id"] });
            context.AddResults(new ReplaceTextResult { Id = "Requestts", Text = Request["ts"] });
            // Resource values are passed as GetGlobalResourceObject returns them, without
            // ToString, so a missing key does not throw here.
            context.AddResults(new ReplaceTextResult { Id = "AADR_Member_00006", Text = GetGlobalResourceObject("AADR", "AADR_Member_00006") });
            context.AddResults(new ReplaceTextResult { Id = "Login1045", Text = GetGlobalResourceObject("Login", "Login1045") });
            context.AddResults(new ReplaceTextResult { Id = "AADR_Member_Error_00014", Text = GetGlobalResourceObject("AADR", "AADR_Member_Error_00014") });
            context.AddResults(new ReplaceTextResult { Id = "AADR_Member_00007", Text = GetGlobalResourceObject("AADR", "AADR_Member_00007") });
            context.AddResults(new ReplaceTextResult { Id = "Login1047", Text = GetGlobalResourceObject("Login", "Login1047") });
            context.AddResults(new ReplaceTextResult { Id = "NewPwdErrorReset", Text = GetGlobalResourceObject("Login", "NewPwdErrorReset") });

            // The results are added to the context before the base method runs.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitCulture();
            Utility.RegisterTypeForAjax(this.GetType());
        }

        /// <summary>
        /// 初始化界面语言
        /// </summary>
        private void InitCulture()
        {
            // No null check on the title lookup, so a missing AADR_Member_00010 resource throws.
            base.Title = GetGlobalResourceObject("AADR", "AADR_Member_00010").ToString();
            var btnOKText = GetGlobalResourceObject("UA", "btnOK");
            if (btnOKText != null)
            {
                btnOK.Value = btnOKText.ToString();
                btnOK.Attributes.Add("title", btnOKText.ToString() + "(Alt+O)");
            }
            var btnCancelText = GetGlobalResourceObject("UA", "btnCancel");
            if (btnCancelText != null)
            {
                btnCancle.Value = btnCancelText.ToString();
                btnCancle.Attributes.Add("title", btnCancelText.ToString() + "(Alt+C)");
            }
        }

        #region 修改密码
        /// <summary>
        /// 输入密码校验
        /// </summary>
        /// <param name="memberDTO"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool CheckPwd(MemberDTO memberDTO)
        {
            // Passes the DTO straight to the member service; the page does no checking of its own.
            return new ServiceFactory().GetService<IMember>().CheckPwd(memberDTO);
        }
        /// <summary>
        /// 更改密码
        /// </summary>
        /// <param name="memberDTO"></param>
        /// <returns></returns>
        [AjaxMethod]
        public MemberDTO ChangePwd(MemberDTO memberDTO)
        {
            // A PlatformException from the service is replaced by a BusinessException with key
            // DTOManage1003, which drops the original exception. Other exception types pass
            // through unchanged.
            try
            {
                return new ServiceFactory().GetService<IMember>().ChangePwd(memberDTO);
            }
            catch (PlatformException)
            {
                throw new BusinessException("DTOManage1003");
            }
        }
        #endregion
    }
}
