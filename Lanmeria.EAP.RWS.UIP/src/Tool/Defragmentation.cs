/*
 * After the inherited pre-render runs, registers control styles on the page that hosts this
 * control.
 */
using System;
using Ufida.T.SM.UIP;

namespace Lanmeria.EAP.RWS.UIP.Tool
{
    public class Defragmentation : DefragmentationControler
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            App_Code.BasePage myPage = new App_Code.BasePage();
            myPage.RegCtlCss(this.Page);
        }
    }
}
