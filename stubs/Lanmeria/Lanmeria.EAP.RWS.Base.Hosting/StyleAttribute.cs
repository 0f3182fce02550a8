// The page host's one way of adding to a control's style attribute, which the TSystem and platform controls' AddStyle
// hand on to.
namespace Lanmeria.EAP.RWS.Base.Hosting
{
    public static class StyleAttribute
    {
        /// <summary>Appends the style to the attributes' style, after a ';'.</summary>
        public static void Add(System.Web.UI.AttributeCollection attributes, string style)
        {
            string current = attributes["style"];
            attributes["style"] = string.IsNullOrEmpty(current) ? style : current.TrimEnd(';') + ";" + style;
        }
    }
}
