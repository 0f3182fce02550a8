// Stand-in for the namespace Ufida.T.EAP.UFWeb.UI.AjaxPro, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UFWeb.UI.AjaxPro
{
    internal static class NamespaceAnchor
    {
    }
}
