// Stand-in for the namespace Lanmeria.EAP.AopBase, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.AopBase
{
    internal static class NamespaceAnchor
    {
    }
}
