// Stand-in for the namespace Ufida.T.PMD.Web.BQ.Constants, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PMD.Web.BQ.Constants
{
    internal static class NamespaceAnchor
    {
    }
}
