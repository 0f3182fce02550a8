// Stand-in for the namespace Ufida.T.EAP.Mvc, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Mvc
{
    internal static class NamespaceAnchor
    {
    }
}
