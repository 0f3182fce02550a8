// Stand-in for the namespace Ufida.T.SM.Helper, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Helper
{
    internal static class NamespaceAnchor
    {
    }
}
