// Stand-in for the namespace Ufida.T.EAP.Channel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Channel
{
    internal static class NamespaceAnchor
    {
    }
}
