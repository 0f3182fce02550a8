// Stand-in for the namespace Ufida.T.SM.PubBill, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.PubBill
{
    internal static class NamespaceAnchor
    {
    }
}
