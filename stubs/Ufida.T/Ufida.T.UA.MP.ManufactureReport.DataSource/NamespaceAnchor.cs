// Stand-in for the namespace Ufida.T.UA.MP.ManufactureReport.DataSource, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.ManufactureReport.DataSource
{
    internal static class NamespaceAnchor
    {
    }
}
