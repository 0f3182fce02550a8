// Stand-in for the namespace Ufida.T.UAP.Fundation, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UAP.Fundation
{
    internal static class NamespaceAnchor
    {
    }
}
