// Stand-in for the namespace Ufida.T.EAP.WebUtility, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebUtility
{
    internal static class NamespaceAnchor
    {
    }
}
