// Stand-in for Lanmeria.EAP.TSystem.Web.UI.Page, the platform's page: System.Web's page, rendered by the RWS host outside a server form.
namespace Lanmeria.EAP.TSystem.Web.UI
{
    public class Page : System.Web.UI.Page
    {
        public override void VerifyRenderingInServerForm(System.Web.UI.Control control)
        {
        }

        private ClientScriptManager clientScript;

        /// <summary>The page's scripts; a page may put a new manager in, to collect only the scripts registered after.</summary>
        public new ClientScriptManager ClientScript
        {
            get { return clientScript ?? (clientScript = new ClientScriptManager(base.ClientScript)); }
            set { clientScript = value; }
        }

        private bool? postBack;

        /// <summary>Whether the request posts the page back; an [AjaxMethod] that runs a postback's handler sets it.</summary>
        public new bool IsPostBack
        {
            get { return postBack ?? base.IsPostBack; }
            set { postBack = value; }
        }

        public new ClientIDMode ClientIDMode
        {
            get { return (ClientIDMode)base.ClientIDMode; }
            set { base.ClientIDMode = (System.Web.UI.ClientIDMode)value; }
        }
    }
}
