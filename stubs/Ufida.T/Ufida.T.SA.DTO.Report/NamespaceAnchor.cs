// Stand-in for the namespace Ufida.T.SA.DTO.Report, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.Report
{
    internal static class NamespaceAnchor
    {
    }
}
