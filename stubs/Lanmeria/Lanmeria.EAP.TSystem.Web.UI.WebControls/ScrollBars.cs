// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.ScrollBars: System.Web's ScrollBars, value for value.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum ScrollBars
    {
        None,
        Horizontal,
        Vertical,
        Both,
        Auto
    }
}
