// Stand-in for the namespace Ufida.T.BAP.Web.Base.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Web.Base.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
