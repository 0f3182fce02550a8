// Stand-in for the namespace Ufida.T.CodingRuleInterface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CodingRuleInterface
{
    internal static class NamespaceAnchor
    {
    }
}
