/*
 * Extends the inherited year-start closing control: after the base pre-render runs, it registers
 * control styles on the hosting page.
 */
using System;
using Ufida.T.EAP.Web;
using Ufida.T.SM.UIP.Tool;

namespace Lanmeria.EAP.RWS.UIP.Tool
{
    /// <summary>
    /// 功能描述：系统年初结账
    /// </summary>
    public class AccountClear : AccountClearControler
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            App_Code.BasePage myPage = new App_Code.BasePage();
            myPage.RegCtlCss(this.Page);
        }
    }
}
