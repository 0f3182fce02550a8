// Stand-in for the namespace Ufida.T.EAP.Aop.Server.Context, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Aop.Server.Context
{
    internal static class NamespaceAnchor
    {
    }
}
