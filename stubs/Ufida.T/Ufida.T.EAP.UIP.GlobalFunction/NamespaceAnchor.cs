// Stand-in for the namespace Ufida.T.EAP.UIP.GlobalFunction, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UIP.GlobalFunction
{
    internal static class NamespaceAnchor
    {
    }
}
