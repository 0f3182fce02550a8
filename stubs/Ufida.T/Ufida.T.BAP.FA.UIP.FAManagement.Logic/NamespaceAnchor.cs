// Stand-in for the namespace Ufida.T.BAP.FA.UIP.FAManagement.Logic, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.FA.UIP.FAManagement.Logic
{
    internal static class NamespaceAnchor
    {
    }
}
