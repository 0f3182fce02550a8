// Stand-in for the namespace Lanmeria.EAP.RWS.Cache, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Cache
{
    internal static class NamespaceAnchor
    {
    }
}
