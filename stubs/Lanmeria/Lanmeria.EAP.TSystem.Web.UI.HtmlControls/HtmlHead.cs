// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlHead: a head element, as System.Web's sealed HtmlHead renders it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlHead : System.Web.UI.HtmlControls.HtmlGenericControl
    {
        public HtmlHead() : base("head")
        {
        }

        public HtmlHead(string tag) : base(tag)
        {
        }

        public dynamic Title { get; set; }
    }
}
