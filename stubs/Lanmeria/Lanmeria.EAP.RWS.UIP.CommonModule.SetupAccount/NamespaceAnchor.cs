// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.CommonModule.SetupAccount, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.CommonModule.SetupAccount
{
    internal static class NamespaceAnchor
    {
    }
}
