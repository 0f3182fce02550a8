// Stand-in for the namespace Ufida.T.EAP.Helpers, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Helpers
{
    internal static class NamespaceAnchor
    {
    }
}
