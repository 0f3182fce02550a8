// Stand-in for the namespace Ufida.T.CenterPubHead.Involice.TaxJsonClass, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CenterPubHead.Involice.TaxJsonClass
{
    internal static class NamespaceAnchor
    {
    }
}
