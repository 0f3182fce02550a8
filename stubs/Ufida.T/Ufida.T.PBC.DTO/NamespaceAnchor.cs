// Stand-in for the namespace Ufida.T.PBC.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PBC.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
