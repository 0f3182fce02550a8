// Stand-in for the namespace Ufida.T.Core.Pipeline, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Core.Pipeline
{
    internal static class NamespaceAnchor
    {
    }
}
