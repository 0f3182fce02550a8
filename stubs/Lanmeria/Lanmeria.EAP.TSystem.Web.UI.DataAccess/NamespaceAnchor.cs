// Stand-in for the namespace Lanmeria.EAP.TSystem.Web.UI.DataAccess, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Web.UI.DataAccess
{
    internal static class NamespaceAnchor
    {
    }
}
