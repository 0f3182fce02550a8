// Stand-in for Lanmeria.EAP.TSystem.Web.UI.ClientIDMode, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI
{
    public enum ClientIDMode
    {
        Inherit = 0,
        AutoID = 1,
        Predictable = 2,
        Static = 3
    }
}
