// Stand-in for Lanmeria.EAP.TSystem.Web.UI.Page, the platform's page: System.Web's page, rendered by the RWS host outside a server form.
namespace Lanmeria.EAP.TSystem.Web.UI
{
    public class Page : System.Web.UI.Page
    {
        public override void VerifyRenderingInServerForm(System.Web.UI.Control control)
        {
        }
    }
}
