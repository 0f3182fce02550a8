// Stand-in for the namespace Ufida.T.EAP.WebControls.Input, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebControls.Input
{
    internal static class NamespaceAnchor
    {
    }
}
