// Stand-in for the namespace Ufida.T.UIP.Privilege, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Privilege
{
    internal static class NamespaceAnchor
    {
    }
}
