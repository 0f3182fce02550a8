// Stand-in for the namespace Lanmeria.EAP.Base.Utils, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.Base.Utils
{
    internal static class NamespaceAnchor
    {
    }
}
