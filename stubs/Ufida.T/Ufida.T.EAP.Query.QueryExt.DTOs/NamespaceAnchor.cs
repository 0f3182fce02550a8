// Stand-in for the namespace Ufida.T.EAP.Query.QueryExt.DTOs, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Query.QueryExt.DTOs
{
    internal static class NamespaceAnchor
    {
    }
}
