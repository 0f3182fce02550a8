// Stand-in for the namespace Ufida.T.SM.Login.UIP_RWS, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Login.UIP_RWS
{
    internal static class NamespaceAnchor
    {
    }
}
