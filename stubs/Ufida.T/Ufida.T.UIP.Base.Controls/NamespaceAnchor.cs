// Stand-in for the namespace Ufida.T.UIP.Base.Controls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Base.Controls
{
    internal static class NamespaceAnchor
    {
    }
}
