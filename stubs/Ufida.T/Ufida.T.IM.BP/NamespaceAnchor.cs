// Stand-in for the namespace Ufida.T.IM.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.IM.BP
{
    internal static class NamespaceAnchor
    {
    }
}
