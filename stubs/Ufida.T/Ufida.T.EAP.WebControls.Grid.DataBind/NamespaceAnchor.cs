// Stand-in for the namespace Ufida.T.EAP.WebControls.Grid.DataBind, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebControls.Grid.DataBind
{
    internal static class NamespaceAnchor
    {
    }
}
