// Stand-in for the namespace Ufida.T.FI.Web.Utils, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.Web.Utils
{
    internal static class NamespaceAnchor
    {
    }
}
