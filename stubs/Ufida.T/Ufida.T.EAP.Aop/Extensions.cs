// Stand-in for Ufida.T.EAP.Aop.Extensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class Extensions
    {
        /// <summary>Adds the style to the control's style attribute (the AddStyle extension, called as a static method).</summary>
        public static void AddStyle(global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputText rtbCode, string p1)
        {
            rtbCode.AddStyle(p1);
        }
    }
}
