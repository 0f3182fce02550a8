// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.TextAlign, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public enum TextAlign
    {
        Left = 1,
        Right = 2
    }
}
