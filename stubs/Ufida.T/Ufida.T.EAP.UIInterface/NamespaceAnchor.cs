// Stand-in for the namespace Ufida.T.EAP.UIInterface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UIInterface
{
    internal static class NamespaceAnchor
    {
    }
}
