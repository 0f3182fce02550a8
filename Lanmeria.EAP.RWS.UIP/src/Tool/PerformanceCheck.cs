/*
 * Adds one step to the performance-check container: after the base pre-render, it registers
 * control styles on the hosting page.
 */
using System;
using Ufida.T.SM.UIP;

namespace Lanmeria.EAP.RWS.UIP.Tool
{
    /// <summary>
    /// 功能描述：性能检测
    /// </summary>
    public class PerformanceCheck :TPerformanceContainer
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            App_Code.BasePage myPage = new App_Code.BasePage();
            myPage.RegCtlCss(this.Page);
        }
    }
}
