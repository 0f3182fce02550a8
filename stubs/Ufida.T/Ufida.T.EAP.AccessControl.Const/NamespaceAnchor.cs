// Stand-in for the namespace Ufida.T.EAP.AccessControl.Const, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.AccessControl.Const
{
    internal static class NamespaceAnchor
    {
    }
}
