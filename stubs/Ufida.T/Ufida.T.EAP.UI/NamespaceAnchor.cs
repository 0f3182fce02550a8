// Stand-in for the namespace Ufida.T.EAP.UI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UI
{
    internal static class NamespaceAnchor
    {
    }
}
