// Stand-in for the namespace Ufida.T.EAP.OtherInterface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.OtherInterface
{
    internal static class NamespaceAnchor
    {
    }
}
