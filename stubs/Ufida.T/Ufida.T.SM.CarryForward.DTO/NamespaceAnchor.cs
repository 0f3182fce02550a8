// Stand-in for the namespace Ufida.T.SM.CarryForward.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.CarryForward.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
