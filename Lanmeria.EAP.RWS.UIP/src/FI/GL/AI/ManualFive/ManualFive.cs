/*
 * Publishes the base manual page under the AjaxPro namespace ManualFiveAJax and collects no
 * controls.
 */
using System.Web;
using Ufida.T.GL.UIP.AI;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.ManualFive
{
    [AjaxPro.AjaxNamespace("ManualFiveAJax")]
    public class ManualFive : BaseManualFivePage
    {
        protected override void CollectControls()
        {
        }

    }
}
