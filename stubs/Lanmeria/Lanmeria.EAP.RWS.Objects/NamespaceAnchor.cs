// Stand-in for the namespace Lanmeria.EAP.RWS.Objects, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Objects
{
    internal static class NamespaceAnchor
    {
    }
}
