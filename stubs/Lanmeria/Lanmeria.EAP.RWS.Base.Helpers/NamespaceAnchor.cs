// Stand-in for the namespace Lanmeria.EAP.RWS.Base.Helpers, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.Helpers
{
    internal static class NamespaceAnchor
    {
    }
}
