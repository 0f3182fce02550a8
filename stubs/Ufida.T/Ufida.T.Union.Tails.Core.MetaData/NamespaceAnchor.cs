// Stand-in for the namespace Ufida.T.Union.Tails.Core.MetaData, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Union.Tails.Core.MetaData
{
    internal static class NamespaceAnchor
    {
    }
}
