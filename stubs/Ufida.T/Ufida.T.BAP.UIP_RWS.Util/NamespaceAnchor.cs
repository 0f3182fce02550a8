// Stand-in for the namespace Ufida.T.BAP.UIP_RWS.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.UIP_RWS.Util
{
    internal static class NamespaceAnchor
    {
    }
}
