// Stand-in for the namespace Ufida.T.LM.DTO.NewLogistics, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.LM.DTO.NewLogistics
{
    internal static class NamespaceAnchor
    {
    }
}
