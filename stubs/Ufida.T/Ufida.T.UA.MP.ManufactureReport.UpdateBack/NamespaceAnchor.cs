// Stand-in for the namespace Ufida.T.UA.MP.ManufactureReport.UpdateBack, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.ManufactureReport.UpdateBack
{
    internal static class NamespaceAnchor
    {
    }
}
