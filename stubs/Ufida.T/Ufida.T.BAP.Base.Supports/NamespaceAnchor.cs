// Stand-in for the namespace Ufida.T.BAP.Base.Supports, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.Supports
{
    internal static class NamespaceAnchor
    {
    }
}
