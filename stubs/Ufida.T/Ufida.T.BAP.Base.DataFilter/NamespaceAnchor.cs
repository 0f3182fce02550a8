// Stand-in for the namespace Ufida.T.BAP.Base.DataFilter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.DataFilter
{
    internal static class NamespaceAnchor
    {
    }
}
