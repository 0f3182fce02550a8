// Stand-in for the namespace Ufida.T.OM.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.OM.Util
{
    internal static class NamespaceAnchor
    {
    }
}
