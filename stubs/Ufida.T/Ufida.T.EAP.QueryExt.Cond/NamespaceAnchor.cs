// Stand-in for the namespace Ufida.T.EAP.QueryExt.Cond, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.QueryExt.Cond
{
    internal static class NamespaceAnchor
    {
    }
}
