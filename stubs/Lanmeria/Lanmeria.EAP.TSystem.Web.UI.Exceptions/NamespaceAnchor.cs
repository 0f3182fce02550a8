// Stand-in for the namespace Lanmeria.EAP.TSystem.Web.UI.Exceptions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Web.UI.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}
