// Stand-in for Ufida.T.SM.UIP.EnumControl.EnumListController, which no part holds: the page base of an enumeration's value list; the page hands in its grid, pager and loading tip.
namespace Ufida.T.SM.UIP.EnumControl
{
    public class EnumListController : Ufida.T.SM.UIP.Base.BasePage
    {
        protected virtual Ufida.T.EAP.WebControls.Grid.TongGrid EnumGrid { get; set; }
        protected virtual global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlContainerControl PagerGrid { get; set; }
        protected virtual global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlContainerControl LoadingTip { get; set; }
    }
}
