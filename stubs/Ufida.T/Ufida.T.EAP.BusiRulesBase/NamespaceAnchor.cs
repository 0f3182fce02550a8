// Stand-in for the namespace Ufida.T.EAP.BusiRulesBase, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BusiRulesBase
{
    internal static class NamespaceAnchor
    {
    }
}
