// Stand-in for the namespace Ufida.T.EAP.OqlExt.Web, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.OqlExt.Web
{
    internal static class NamespaceAnchor
    {
    }
}
