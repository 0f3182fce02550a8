/*
 * Success page shown after opening a cloud organisation, exposed under the AjaxPro namespace
 * B2BMallAjaxHelper rather than the class name. On first load it shows the organisation name, cut
 * to fit, and the user's mobile or else e-mail in full-width brackets, then registers the type for
 * AJAX. Its AfterOpenCloudOrg callback opens the B2B mall and reports the outcome as an object
 * rather than throwing.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using Ufida.T.B2BMall.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege.Interface;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("B2BMallAjaxHelper")]
    public class RegistOrgRetTForMB : PageAspx
    {
        #region 控件声明

        //帐套名称
        private readonly HtmlGenericControl txtCloudOrgName = new HtmlGenericControl("span")
        {
            ID = "txtCloudOrgName"
        };
        //帐号名称
        private readonly HtmlGenericControl txtCloudAccountName = new HtmlGenericControl("span")
        {
            ID = "txtCloudAccountName"
        };

        #endregion

        #region 私有方法

        protected override void Page_PreLoad()
        {
            AddControls(new Control[] { this.txtCloudOrgName });
            AddControls(new Control[] { this.txtCloudAccountName });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {

                var cloudService = ServiceFactory.getService() as ICloudAppService;
                var cloudOrgName = cloudService.GetCloudOrgName();
                // Names over 22 characters keep all of their first 22 plus ..., so a 30-character
                // name becomes 25 characters.
                if (cloudOrgName.Length > 22)
                {
                    cloudOrgName = string.Format("{0}...", cloudOrgName.Substring(0, 22));
                }
                txtCloudOrgName.InnerText = cloudOrgName;

                var userService = ServiceFactory.getService() as IUserService;
                var userInfo = userService.FindById(TPContext.Current.User.UserID);
                // Mobile is preferred; Email is used only when Mobile is null or empty.
                txtCloudAccountName.InnerText = string.Format("（{0}）", (string.IsNullOrEmpty(userInfo.Mobile)) ? userInfo.Email : userInfo.Mobile);

                // Registers this.GetType(), the runtime type of the page, rather than a fixed
                // typeof.
                Utility_RWS.RegisterTypeForAjax(this.GetType());
            }
        }

        #endregion

        #region 客户端回调方法

        [AjaxMethod]
        public object AfterOpenCloudOrg(string code)
        {
            var cloudService = ServiceFactory.getService() as ICloudAppService;
            var cloudOrgId = cloudService.GetCloudOrgId();

            //开通B2B补充信息
            IB2BComm b2bMall = ServiceFactory.getService() as IB2BComm;
            string msg;
            bool isOk = b2bMall.OpenB2BMall(cloudOrgId, out msg);

            return new
            {
                success = isOk,
                error = msg
            };
        }
        #endregion


}
}
