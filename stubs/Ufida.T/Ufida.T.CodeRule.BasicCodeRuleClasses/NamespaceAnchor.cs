// Stand-in for the namespace Ufida.T.CodeRule.BasicCodeRuleClasses, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CodeRule.BasicCodeRuleClasses
{
    internal static class NamespaceAnchor
    {
    }
}
