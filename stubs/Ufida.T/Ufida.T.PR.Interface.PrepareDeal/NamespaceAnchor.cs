// Stand-in for the namespace Ufida.T.PR.Interface.PrepareDeal, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PR.Interface.PrepareDeal
{
    internal static class NamespaceAnchor
    {
    }
}
