// Stand-in for the namespace Ufida.T.EAP.Aop.Repository, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Aop.Repository
{
    internal static class NamespaceAnchor
    {
    }
}
