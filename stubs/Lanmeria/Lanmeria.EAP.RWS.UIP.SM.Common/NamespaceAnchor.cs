// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.SM.Common, which no part holds: an empty anchor, so that the files' using of it compiles (no code names a Common of its own where this one would be found first, so it hides nothing).

namespace Lanmeria.EAP.RWS.UIP.SM.Common
{
    internal static class NamespaceAnchor
    {
    }
}
