// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlImage: System.Web's HtmlImage, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlImage : System.Web.UI.HtmlControls.HtmlImage
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
