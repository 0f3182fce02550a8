// Stand-in for Smart.Web.UI.WebControls.TabPage: one page of a tab control, a div holding its own controls, rendered by the platform's writer.
namespace Smart.Web.UI.WebControls
{
    public class TabPage : Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl, System.Web.UI.INamingContainer
    {
        public TabPage() : base(System.Web.UI.HtmlTextWriterTag.Div)
        {
        }
    }
}
