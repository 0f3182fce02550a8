// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton: System.Web's HtmlInputButton, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlInputButton : System.Web.UI.HtmlControls.HtmlInputButton
    {
        public HtmlInputButton()
        {
        }

        public HtmlInputButton(string type) : base(type)
        {
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
