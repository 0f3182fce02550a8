// Stand-in for the namespace Ufida.T.TPManagerCtrl, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.TPManagerCtrl
{
    internal static class NamespaceAnchor
    {
    }
}
