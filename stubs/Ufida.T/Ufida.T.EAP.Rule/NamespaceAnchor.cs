// Stand-in for the namespace Ufida.T.EAP.Rule, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Rule
{
    internal static class NamespaceAnchor
    {
    }
}
