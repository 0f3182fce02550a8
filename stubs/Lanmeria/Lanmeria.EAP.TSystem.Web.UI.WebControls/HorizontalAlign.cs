// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign: the same values as System.Web's HorizontalAlign.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum HorizontalAlign
    {
        NotSet,
        Left,
        Center,
        Right,
        Justify
    }
}
