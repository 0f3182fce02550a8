// Stand-in for the namespace Ufida.T.EAP.MQF, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MQF
{
    internal static class NamespaceAnchor
    {
    }
}
