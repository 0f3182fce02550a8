// Stand-in for the namespace Lanmeria.EAP.WebControls.Grid, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.WebControls.Grid
{
    internal static class NamespaceAnchor
    {
    }
}
