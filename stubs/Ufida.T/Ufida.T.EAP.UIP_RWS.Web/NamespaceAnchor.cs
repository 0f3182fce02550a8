// Stand-in for the namespace Ufida.T.EAP.UIP_RWS.Web, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UIP_RWS.Web
{
    internal static class NamespaceAnchor
    {
    }
}
