// Stand-in for the namespace Ufida.T.EAP.DataRule, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataRule
{
    internal static class NamespaceAnchor
    {
    }
}
