// Stand-in for the namespace Ufida.T.DI.Report.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.Report.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
