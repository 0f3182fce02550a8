// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.Label: System.Web's Label, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class Label : System.Web.UI.WebControls.Label
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
