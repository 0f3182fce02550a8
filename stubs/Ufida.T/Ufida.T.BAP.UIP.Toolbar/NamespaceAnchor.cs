// Stand-in for the namespace Ufida.T.BAP.UIP.Toolbar, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.UIP.Toolbar
{
    internal static class NamespaceAnchor
    {
    }
}
