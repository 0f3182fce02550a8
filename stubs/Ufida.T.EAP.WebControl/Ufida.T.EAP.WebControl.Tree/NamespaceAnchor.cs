// Stand-in for the namespace Ufida.T.EAP.WebControl.Tree, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebControl.Tree
{
    internal static class NamespaceAnchor
    {
    }
}
