// Stand-in for the namespace Ufida.T.Platform.UI.Extend, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Platform.UI.Extend
{
    internal static class NamespaceAnchor
    {
    }
}
