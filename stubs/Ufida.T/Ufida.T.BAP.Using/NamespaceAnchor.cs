// Stand-in for the namespace Ufida.T.BAP.Using, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Using
{
    internal static class NamespaceAnchor
    {
    }
}
