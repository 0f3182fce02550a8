// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden: System.Web's HtmlInputHidden, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlInputHidden : System.Web.UI.HtmlControls.HtmlInputHidden
    {
        public new Lanmeria.EAP.TSystem.Web.UI.ClientIDMode ClientIDMode
        {
            get { return (Lanmeria.EAP.TSystem.Web.UI.ClientIDMode)base.ClientIDMode; }
            set { base.ClientIDMode = (System.Web.UI.ClientIDMode)value; }
        }
    }
}
