// Stand-in for the namespace Ufida.T.AA.FI.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.FI.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
