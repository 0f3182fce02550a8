// Stand-in for the namespace Ufida.T.EAP.Aop.WebSvcExt, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Aop.WebSvcExt
{
    internal static class NamespaceAnchor
    {
    }
}
