// Stand-in for the namespace Ufida.T.UIP.WebControls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.WebControls
{
    internal static class NamespaceAnchor
    {
    }
}
