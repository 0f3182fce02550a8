// Stand-in for the namespace Ufida.T.Bridge.EAP.Aop, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Bridge.EAP.Aop
{
    internal static class NamespaceAnchor
    {
    }
}
