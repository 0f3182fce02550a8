// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle: the styles the files name, valued as System.Web's.
namespace Lanmeria.EAP.TSystem.Web.UI
{
    public enum HtmlTextWriterStyle
    {
        BorderWidth = (int)System.Web.UI.HtmlTextWriterStyle.BorderWidth,
        Display = (int)System.Web.UI.HtmlTextWriterStyle.Display,
        FontFamily = (int)System.Web.UI.HtmlTextWriterStyle.FontFamily,
        FontSize = (int)System.Web.UI.HtmlTextWriterStyle.FontSize,
        Height = (int)System.Web.UI.HtmlTextWriterStyle.Height,
        Overflow = (int)System.Web.UI.HtmlTextWriterStyle.Overflow,
        Padding = (int)System.Web.UI.HtmlTextWriterStyle.Padding,
        PaddingLeft = (int)System.Web.UI.HtmlTextWriterStyle.PaddingLeft,
        Visibility = (int)System.Web.UI.HtmlTextWriterStyle.Visibility,
        Width = (int)System.Web.UI.HtmlTextWriterStyle.Width,
    }
}
