// Stand-in for the namespace Ufida.T.QM.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.QM.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
