// Stand-in for the namespace Ufida.T.CenterPubHead.Distribution.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CenterPubHead.Distribution.BP
{
    internal static class NamespaceAnchor
    {
    }
}
