// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.Image: System.Web's Image, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class Image : System.Web.UI.WebControls.Image
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
