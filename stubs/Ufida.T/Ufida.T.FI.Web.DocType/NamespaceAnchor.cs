// Stand-in for the namespace Ufida.T.FI.Web.DocType, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.Web.DocType
{
    internal static class NamespaceAnchor
    {
    }
}
