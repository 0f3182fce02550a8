// Stand-in for the namespace Ufida.T.EAP.Management, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Management
{
    internal static class NamespaceAnchor
    {
    }
}
