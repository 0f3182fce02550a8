// Stand-in for the namespace Ufida.T.EAP.ChannelHelper, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.ChannelHelper
{
    internal static class NamespaceAnchor
    {
    }
}
