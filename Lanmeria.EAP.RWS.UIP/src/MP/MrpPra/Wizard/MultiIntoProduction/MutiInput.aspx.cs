/*
 * Builds a process-entry setup page on top of QuickSettingBasePage. Page_PreLoad creates the form,
 * a 270px voucher container, a tip label and the OK and cancel buttons, and adds them to the page.
 * OnInit stores the user's login date in a hidden field for client use.
 */
using AjaxPro;

using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.WebController;

using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Util;
using Ufida.T.BAP.Web.Manager;

using Ufida.T.SCM.Base;

using Ufida.T.FI.Base;

using Ufida.T.TUFO.FormReport.DTO;

using Ufida.T.MP.DTO;
using Ufida.T.MP.UIP;
using Ufida.T.MP.Interface;

using Ufida.T.UIP.Util;
using Ufida.T.UIP.Base.ExceptionHandler;

using Ufida.T.AA.Interface;
using System;
using System.Drawing;


namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MultiIntoProduction
{
    /// <summary>
    /// 工序录入
    /// </summary>
    public class MutiInput : QuickSettingBasePage
    {
        #region PreLoad
        /// <summary>
        /// Created by the field initializer, so it already exists when OnInit writes the login date
        /// into it.
        /// </summary>
        readonly HiddenField txtLoginDate = new HiddenField() { ID = "txtLoginDate" };

        protected override void Page_PreLoad()
        {

            form1 = new HtmlForm() { ID = "form1" };
            this.AddControls(form1);
            voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
            // The container's height is fixed, and overflow stays visible, so content taller than
            // 270px is not clipped.
            voucherContainer.AddStyle("height: 270px; overflow: visible;");
            this.AddControls(voucherContainer);

            this.AddControls(txtLoginDate);

            // The tip label starts empty and is drawn in a smaller, red-toned font.
            lblTipTitle = new Label() { ID = "lblTipTitle", ForeColor = ColorTranslator.FromHtml("#c13003"), Text = "" };
            lblTipTitle.Font.Size = new FontUnit("Smaller");
            this.AddControls(lblTipTitle);
            btnOK = new Button() { ID = "btnOK", CssClass = "btn_normal", AccessKey = "o" };
            this.AddControls(btnOK);
            // With UseSubmitBehavior false, the cancel button renders as a plain button instead of
            // a form submit button.
            btnCancle = new Button() { ID = "btnCancle", CssClass = "btn_normal", AccessKey = "c", UseSubmitBehavior = false };
            this.AddControls(btnCancle);
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //登录日期
            //将当前的日期格式化以"年-月-日"格式显示
            txtLoginDate.Value = TPDateTime.ToString(BusinessContext.Current.UserInfo.LoginDate, TPDateTime.ToStringStyle.DateOnly);
        }

        #endregion
    }
}
