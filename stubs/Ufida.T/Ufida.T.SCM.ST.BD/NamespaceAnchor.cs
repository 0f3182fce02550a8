// Stand-in for the namespace Ufida.T.SCM.ST.BD, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.ST.BD
{
    internal static class NamespaceAnchor
    {
    }
}
