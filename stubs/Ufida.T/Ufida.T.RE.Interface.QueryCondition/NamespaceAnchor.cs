// Stand-in for the namespace Ufida.T.RE.Interface.QueryCondition, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.RE.Interface.QueryCondition
{
    internal static class NamespaceAnchor
    {
    }
}
