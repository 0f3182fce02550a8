// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterTag: the tags the files name, valued as System.Web's.
namespace Lanmeria.EAP.TSystem.Web.UI
{
    public enum HtmlTextWriterTag
    {
        Div = (int)System.Web.UI.HtmlTextWriterTag.Div,
    }
}
