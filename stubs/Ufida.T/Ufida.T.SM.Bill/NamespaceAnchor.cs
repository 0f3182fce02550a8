// Stand-in for the namespace Ufida.T.SM.Bill, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Bill
{
    internal static class NamespaceAnchor
    {
    }
}
