// Stand-in for the namespace Ufida.T.SM.DTO.Lanmeria.TP.SM, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.DTO.Lanmeria.TP.SM
{
    internal static class NamespaceAnchor
    {
    }
}
