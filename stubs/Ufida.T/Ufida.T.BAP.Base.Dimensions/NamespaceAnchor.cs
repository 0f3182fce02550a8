// Stand-in for the namespace Ufida.T.BAP.Base.Dimensions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.Dimensions
{
    internal static class NamespaceAnchor
    {
    }
}
