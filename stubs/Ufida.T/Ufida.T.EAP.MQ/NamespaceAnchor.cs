// Stand-in for the namespace Ufida.T.EAP.MQ, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MQ
{
    internal static class NamespaceAnchor
    {
    }
}
