// Stand-in for the namespace Ufida.T.SM.UIP.User, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.UIP.User
{
    internal static class NamespaceAnchor
    {
    }
}
