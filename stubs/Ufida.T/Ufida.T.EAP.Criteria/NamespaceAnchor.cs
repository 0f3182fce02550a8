// Stand-in for the namespace Ufida.T.EAP.Criteria, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Criteria
{
    internal static class NamespaceAnchor
    {
    }
}
