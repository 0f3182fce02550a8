// Stand-in for the namespace Lanmeria.TP.EAP.UtilTools, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.TP.EAP.UtilTools
{
    internal static class NamespaceAnchor
    {
    }
}
