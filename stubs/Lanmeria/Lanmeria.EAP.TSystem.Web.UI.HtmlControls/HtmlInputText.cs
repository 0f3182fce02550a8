// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputText: System.Web's HtmlInputText, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlInputText : System.Web.UI.HtmlControls.HtmlInputText
    {
        public HtmlInputText()
        {
        }

        public HtmlInputText(string type) : base(type)
        {
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
