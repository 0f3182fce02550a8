// Stand-in for the namespace Ufida.T.AA.FI.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.FI.BP
{
    internal static class NamespaceAnchor
    {
    }
}
