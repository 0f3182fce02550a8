// Stand-in for the namespace Ufida.T.UI.ClassResources, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UI.ClassResources
{
    internal static class NamespaceAnchor
    {
    }
}
