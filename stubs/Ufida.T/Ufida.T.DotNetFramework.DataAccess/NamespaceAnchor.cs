// Stand-in for the namespace Ufida.T.DotNetFramework.DataAccess, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DotNetFramework.DataAccess
{
    internal static class NamespaceAnchor
    {
    }
}
