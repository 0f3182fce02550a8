// Stand-in for Ufida.T.EAP.Aop.Extensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class Extensions
    {
        public static void AddStyle(global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputText rtbCode, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
