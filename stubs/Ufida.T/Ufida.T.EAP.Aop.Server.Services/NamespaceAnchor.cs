// Stand-in for the namespace Ufida.T.EAP.Aop.Server.Services, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Aop.Server.Services
{
    internal static class NamespaceAnchor
    {
    }
}
