// Stand-in for the namespace Ufida.T.SM.UIP.Tool, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.UIP.Tool
{
    internal static class NamespaceAnchor
    {
    }
}
