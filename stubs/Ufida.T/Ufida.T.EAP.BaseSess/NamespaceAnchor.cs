// Stand-in for the namespace Ufida.T.EAP.BaseSess, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BaseSess
{
    internal static class NamespaceAnchor
    {
    }
}
