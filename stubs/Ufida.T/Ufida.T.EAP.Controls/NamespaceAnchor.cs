// Stand-in for the namespace Ufida.T.EAP.Controls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Controls
{
    internal static class NamespaceAnchor
    {
    }
}
