// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.BorderStyle, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum BorderStyle
    {
        NotSet = 0,
        None = 1,
        Dotted = 2,
        Dashed = 3,
        Solid = 4,
        Double = 5,
        Groove = 6,
        Ridge = 7,
        Inset = 8,
        Outset = 9
    }
}
