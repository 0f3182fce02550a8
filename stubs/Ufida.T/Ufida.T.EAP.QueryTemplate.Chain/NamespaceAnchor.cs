// Stand-in for the namespace Ufida.T.EAP.QueryTemplate.Chain, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.QueryTemplate.Chain
{
    internal static class NamespaceAnchor
    {
    }
}
