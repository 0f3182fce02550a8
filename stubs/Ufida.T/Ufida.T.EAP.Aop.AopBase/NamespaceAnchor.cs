// Stand-in for the namespace Ufida.T.EAP.Aop.AopBase, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Aop.AopBase
{
    internal static class NamespaceAnchor
    {
    }
}
