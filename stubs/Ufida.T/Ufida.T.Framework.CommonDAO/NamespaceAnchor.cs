// Stand-in for the namespace Ufida.T.Framework.CommonDAO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Framework.CommonDAO
{
    internal static class NamespaceAnchor
    {
    }
}
