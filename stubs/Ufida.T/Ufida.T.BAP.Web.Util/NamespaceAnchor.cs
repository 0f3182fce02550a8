// Stand-in for the namespace Ufida.T.BAP.Web.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Web.Util
{
    internal static class NamespaceAnchor
    {
    }
}
