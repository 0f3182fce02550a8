// Stand-in for the namespace Ufida.T.EAP.Privilege.Cond, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Privilege.Cond
{
    internal static class NamespaceAnchor
    {
    }
}
