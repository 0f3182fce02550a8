// Stand-in for the namespace Ufida.T.EAP.Data.Criteria, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Data.Criteria
{
    internal static class NamespaceAnchor
    {
    }
}
