// Stand-in for the namespace Ufida.T.UIP.WebComponent, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.WebComponent
{
    internal static class NamespaceAnchor
    {
    }
}
