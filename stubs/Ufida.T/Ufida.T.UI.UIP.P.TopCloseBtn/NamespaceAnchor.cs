// Stand-in for the namespace Ufida.T.UI.UIP.P.TopCloseBtn, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UI.UIP.P.TopCloseBtn
{
    internal static class NamespaceAnchor
    {
    }
}
