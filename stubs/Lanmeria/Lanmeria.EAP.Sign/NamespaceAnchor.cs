// Stand-in for the namespace Lanmeria.EAP.Sign, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.Sign
{
    internal static class NamespaceAnchor
    {
    }
}
