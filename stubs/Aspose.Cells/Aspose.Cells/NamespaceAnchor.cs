// Stand-in for the namespace Aspose.Cells, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Aspose.Cells
{
    internal static class NamespaceAnchor
    {
    }
}
