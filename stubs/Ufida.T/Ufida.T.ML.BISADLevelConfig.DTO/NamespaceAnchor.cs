// Stand-in for the namespace Ufida.T.ML.BISADLevelConfig.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ML.BISADLevelConfig.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
