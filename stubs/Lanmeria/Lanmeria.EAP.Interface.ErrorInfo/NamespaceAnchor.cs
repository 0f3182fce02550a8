// Stand-in for the namespace Lanmeria.EAP.Interface.ErrorInfo, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.Interface.ErrorInfo
{
    internal static class NamespaceAnchor
    {
    }
}
