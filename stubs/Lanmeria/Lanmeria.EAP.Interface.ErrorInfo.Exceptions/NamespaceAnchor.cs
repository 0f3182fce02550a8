// Stand-in for the namespace Lanmeria.EAP.Interface.ErrorInfo.Exceptions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.Interface.ErrorInfo.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}
