// Stand-in for the namespace Ufida.T.BAP.Web.Base.Script, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Web.Base.Script
{
    internal static class NamespaceAnchor
    {
    }
}
