// Stand-in for the namespace Ufida.T.SM.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.BP
{
    internal static class NamespaceAnchor
    {
    }
}
