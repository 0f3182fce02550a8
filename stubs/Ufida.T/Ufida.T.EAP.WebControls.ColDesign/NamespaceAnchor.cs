// Stand-in for the namespace Ufida.T.EAP.WebControls.ColDesign, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebControls.ColDesign
{
    internal static class NamespaceAnchor
    {
    }
}
