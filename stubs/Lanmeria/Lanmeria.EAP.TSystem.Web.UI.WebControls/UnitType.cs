// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.UnitType: System.Web's UnitType, value for value.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum UnitType
    {
        Pixel = System.Web.UI.WebControls.UnitType.Pixel,
        Point = System.Web.UI.WebControls.UnitType.Point,
        Percentage = System.Web.UI.WebControls.UnitType.Percentage,
        Em = System.Web.UI.WebControls.UnitType.Em
    }
}
