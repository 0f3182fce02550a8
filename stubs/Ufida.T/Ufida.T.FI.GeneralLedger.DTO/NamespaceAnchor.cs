// Stand-in for the namespace Ufida.T.FI.GeneralLedger.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.GeneralLedger.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
