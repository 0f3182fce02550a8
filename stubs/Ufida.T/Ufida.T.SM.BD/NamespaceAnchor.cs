// Stand-in for the namespace Ufida.T.SM.BD, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.BD
{
    internal static class NamespaceAnchor
    {
    }
}
