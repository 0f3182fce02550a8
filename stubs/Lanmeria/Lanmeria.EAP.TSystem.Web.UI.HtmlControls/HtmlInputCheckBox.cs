// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputCheckBox: System.Web's HtmlInputCheckBox, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlInputCheckBox : System.Web.UI.HtmlControls.HtmlInputCheckBox
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
