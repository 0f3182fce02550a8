// Stand-in for the namespace Ufida.T.CodingRuleUI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CodingRuleUI
{
    internal static class NamespaceAnchor
    {
    }
}
