// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTableCell: System.Web's HtmlTableCell, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlTableCell : System.Web.UI.HtmlControls.HtmlTableCell
    {
        public HtmlTableCell()
        {
        }

        public HtmlTableCell(string tagName) : base(tagName)
        {
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
