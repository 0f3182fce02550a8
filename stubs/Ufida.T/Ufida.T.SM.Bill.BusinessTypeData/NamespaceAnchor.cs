// Stand-in for the namespace Ufida.T.SM.Bill.BusinessTypeData, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Bill.BusinessTypeData
{
    internal static class NamespaceAnchor
    {
    }
}
