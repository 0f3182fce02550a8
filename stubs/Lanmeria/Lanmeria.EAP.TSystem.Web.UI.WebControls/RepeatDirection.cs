// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.RepeatDirection, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum RepeatDirection
    {
        Horizontal = 0,
        Vertical = 1
    }
}
