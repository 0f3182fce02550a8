// Stand-in for the namespace Ufida.T.AA.BD, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.BD
{
    internal static class NamespaceAnchor
    {
    }
}
