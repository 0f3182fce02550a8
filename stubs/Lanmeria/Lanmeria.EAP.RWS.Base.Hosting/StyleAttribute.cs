// The page host's one way of adding to a control's style attribute, which the TSystem and platform controls' AddStyle
// hand on to.
namespace Lanmeria.EAP.RWS.Base.Hosting
{
    public static class StyleAttribute
    {
        /// <summary>Appends the style to the attributes' style, after a ';'. A property that the style sets again is dropped
        /// from the current style first (the later declaration wins, and Mono's style parser refuses a property twice).</summary>
        public static void Add(System.Web.UI.AttributeCollection attributes, string style)
        {
            string current = attributes["style"];
            if (!string.IsNullOrEmpty(current) && !string.IsNullOrEmpty(style))
            {
                var names = new System.Collections.Generic.HashSet<string>(System.Linq.Enumerable.Select(style.Split(';'), d => d.Split(':')[0].Trim().ToLowerInvariant()));
                current = string.Join(";", System.Linq.Enumerable.Where(current.Split(';'), d => !names.Contains(d.Split(':')[0].Trim().ToLowerInvariant())));
            }
            attributes["style"] = string.IsNullOrEmpty(current) ? style : current.TrimEnd(';') + ";" + style;
        }
    }
}
