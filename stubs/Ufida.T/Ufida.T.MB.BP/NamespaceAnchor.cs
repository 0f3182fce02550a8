// Stand-in for the namespace Ufida.T.MB.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MB.BP
{
    internal static class NamespaceAnchor
    {
    }
}
