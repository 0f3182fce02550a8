// Stand-in for the namespace Ufida.T.EAP.Web.SelectPatternCmd, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Web.SelectPatternCmd
{
    internal static class NamespaceAnchor
    {
    }
}
