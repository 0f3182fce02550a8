// Stand-in for the namespace Ufida.T.SourceControl, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SourceControl
{
    internal static class NamespaceAnchor
    {
    }
}
