// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTextArea, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlTextArea : System.Web.UI.HtmlControls.HtmlTextArea
    {
        /// <summary>Adds the style's properties; one given again takes its new value (Mono's style parser refuses a
        /// property named twice).</summary>
        public void AddStyle(string p0)
        {
            foreach (string property in (p0 ?? string.Empty).Split(';'))
            {
                int colon = property.IndexOf(':');
                if (colon > 0)
                {
                    Style[property.Substring(0, colon).Trim()] = property.Substring(colon + 1).Trim();
                }
            }
        }
    }
}
