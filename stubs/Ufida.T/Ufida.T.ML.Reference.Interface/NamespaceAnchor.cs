// Stand-in for the namespace Ufida.T.ML.Reference.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ML.Reference.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
