// Stand-in for the namespace Ufida.T.UA.UAPIntegration.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.UAPIntegration.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
