// Stand-in for the namespace Ufida.T.EAP.WebControls.WebControls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebControls.WebControls
{
    internal static class NamespaceAnchor
    {
    }
}
