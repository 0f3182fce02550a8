// Stand-in for the namespace Ufida.T.Core.Pipeline.Configuration, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Core.Pipeline.Configuration
{
    internal static class NamespaceAnchor
    {
    }
}
