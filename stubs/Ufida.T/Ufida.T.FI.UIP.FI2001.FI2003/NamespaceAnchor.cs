// Stand-in for the namespace Ufida.T.FI.UIP.FI2001.FI2003, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.UIP.FI2001.FI2003
{
    internal static class NamespaceAnchor
    {
    }
}
