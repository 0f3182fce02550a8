// Stand-in for the namespace Ufida.T.EAP.Management.Channel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Management.Channel
{
    internal static class NamespaceAnchor
    {
    }
}
