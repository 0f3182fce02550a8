// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel: System.Web's Panel, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class Panel : System.Web.UI.WebControls.Panel
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public bool MustRenderHtml { get; set; }

        public new ScrollBars ScrollBars
        {
            get { return (ScrollBars)base.ScrollBars; }
            set { base.ScrollBars = (System.Web.UI.WebControls.ScrollBars)value; }
        }
    }
}
