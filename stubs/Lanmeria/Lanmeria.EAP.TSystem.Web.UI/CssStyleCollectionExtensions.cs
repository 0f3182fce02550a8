// Stand-in for the platform's style collection taking its HtmlTextWriterStyle: System.Web's collection, given the platform's enum.
namespace Lanmeria.EAP.TSystem.Web.UI
{
    public static class CssStyleCollectionExtensions
    {
        public static void Add(this System.Web.UI.CssStyleCollection style, HtmlTextWriterStyle key, string value)
        {
            style.Add((System.Web.UI.HtmlTextWriterStyle)key, value);
        }

        public static void Remove(this System.Web.UI.CssStyleCollection style, HtmlTextWriterStyle key)
        {
            style.Remove((System.Web.UI.HtmlTextWriterStyle)key);
        }
    }
}
