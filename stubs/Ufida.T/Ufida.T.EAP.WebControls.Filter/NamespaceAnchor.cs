// Stand-in for the namespace Ufida.T.EAP.WebControls.Filter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebControls.Filter
{
    internal static class NamespaceAnchor
    {
    }
}
