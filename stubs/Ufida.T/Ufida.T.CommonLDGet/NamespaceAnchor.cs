// Stand-in for the namespace Ufida.T.CommonLDGet, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CommonLDGet
{
    internal static class NamespaceAnchor
    {
    }
}
