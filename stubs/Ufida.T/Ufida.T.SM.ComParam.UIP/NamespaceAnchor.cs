// Stand-in for the namespace Ufida.T.SM.ComParam.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.ComParam.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
