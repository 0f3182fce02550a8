// Stand-in for the namespace Ufida.T.EAP.Utils.RWS, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Utils.RWS
{
    internal static class NamespaceAnchor
    {
    }
}
