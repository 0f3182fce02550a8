// Stand-in for the namespace Ufida.T.UIP.RWS.Web.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.RWS.Web.Base
{
    internal static class NamespaceAnchor
    {
    }
}
