// Stand-in for the namespace Ufida.T.MP.Interface.MRPGenerateSuggestion, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.Interface.MRPGenerateSuggestion
{
    internal static class NamespaceAnchor
    {
    }
}
