// Stand-in for the namespace Ufida.T.EAP.BusinessEventInterface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BusinessEventInterface
{
    internal static class NamespaceAnchor
    {
    }
}
