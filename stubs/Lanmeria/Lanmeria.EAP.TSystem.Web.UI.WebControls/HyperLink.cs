// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink: System.Web's HyperLink, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class HyperLink : System.Web.UI.WebControls.HyperLink
    {
        public bool MustRenderHtml { get; set; }
    }
}
