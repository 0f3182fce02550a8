// Stand-in for the namespace Ufida.T.MP.Interface.Report, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.Interface.Report
{
    internal static class NamespaceAnchor
    {
    }
}
