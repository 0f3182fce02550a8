// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.Billprint.PrintDataHelper, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.Billprint.PrintDataHelper
{
    internal static class NamespaceAnchor
    {
    }
}
