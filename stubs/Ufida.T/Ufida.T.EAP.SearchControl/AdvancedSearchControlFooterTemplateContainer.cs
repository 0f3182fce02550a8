// Stand-in for Ufida.T.EAP.SearchControl.AdvancedSearchControlFooterTemplateContainer: the container of an advanced search control's footer template.
namespace Ufida.T.EAP.SearchControl
{
    public class AdvancedSearchControlFooterTemplateContainer : System.Web.UI.Control, System.Web.UI.INamingContainer
    {
    }
}
