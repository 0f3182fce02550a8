// Stand-in for the namespace Ufida.T.CenterPubHead.Involice.TJson, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CenterPubHead.Involice.TJson
{
    internal static class NamespaceAnchor
    {
    }
}
