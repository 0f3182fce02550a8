// Stand-in for Ufida.T.BAP.Web.Util.HelpControl, which no part holds: written from its callers; hands on to Ufida.T.UIP.Util.HelpControl.
using System;

namespace Ufida.T.BAP.Web.Util
{
    public class HelpControl
    {
        /// <summary>Puts the container of the page's online help into its form, as Ufida.T.UIP.Util.HelpControl does.</summary>
        public static void PutContainer(System.Web.UI.HtmlControls.HtmlForm form, string p1)
        {
            Ufida.T.UIP.Util.HelpControl.PutContainer(form, p1);
        }
    }
}
