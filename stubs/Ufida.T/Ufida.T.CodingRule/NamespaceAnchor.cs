// Stand-in for the namespace Ufida.T.CodingRule, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CodingRule
{
    internal static class NamespaceAnchor
    {
    }
}
