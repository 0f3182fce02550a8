// Stand-in for the namespace Lanmeria.EAP.TSystem.Web.UI.DataBinding, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Web.UI.DataBinding
{
    internal static class NamespaceAnchor
    {
    }
}
