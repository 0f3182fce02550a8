// Stand-in for the namespace Ufida.T.CU.UIP.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CU.UIP.Base
{
    internal static class NamespaceAnchor
    {
    }
}
