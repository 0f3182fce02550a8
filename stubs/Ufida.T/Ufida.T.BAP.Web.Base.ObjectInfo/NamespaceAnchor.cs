// Stand-in for the namespace Ufida.T.BAP.Web.Base.ObjectInfo, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Web.Base.ObjectInfo
{
    internal static class NamespaceAnchor
    {
    }
}
