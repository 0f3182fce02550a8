// Stand-in for the namespace Ufida.T.EAP.SDK.Resources.AOP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SDK.Resources.AOP
{
    internal static class NamespaceAnchor
    {
    }
}
