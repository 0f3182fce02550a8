// Stand-in for the namespace Ufida.T.Blue.Annotations, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Blue.Annotations
{
    internal static class NamespaceAnchor
    {
    }
}
