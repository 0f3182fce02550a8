// Stand-in for Ufida.T.BAP.Web.Util.HelpControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Util
{
    public class HelpControl
    {
        public static void PutContainer(System.Web.UI.HtmlControls.HtmlForm form, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
