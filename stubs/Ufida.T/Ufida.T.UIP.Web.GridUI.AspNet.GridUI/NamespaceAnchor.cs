// Stand-in for the namespace Ufida.T.UIP.Web.GridUI.AspNet.GridUI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Web.GridUI.AspNet.GridUI
{
    internal static class NamespaceAnchor
    {
    }
}
