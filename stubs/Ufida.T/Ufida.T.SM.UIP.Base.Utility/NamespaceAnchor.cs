// Stand-in for the namespace Ufida.T.SM.UIP.Base.Utility, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.UIP.Base.Utility
{
    internal static class NamespaceAnchor
    {
    }
}
