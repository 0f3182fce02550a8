// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.Common.SetupAccount, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.Common.SetupAccount
{
    internal static class NamespaceAnchor
    {
    }
}
