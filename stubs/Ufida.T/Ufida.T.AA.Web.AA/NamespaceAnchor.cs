// Stand-in for the namespace Ufida.T.AA.Web.AA, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.Web.AA
{
    internal static class NamespaceAnchor
    {
    }
}
