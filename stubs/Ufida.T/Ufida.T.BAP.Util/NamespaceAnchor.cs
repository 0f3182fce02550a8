// Stand-in for the namespace Ufida.T.BAP.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Util
{
    internal static class NamespaceAnchor
    {
    }
}
