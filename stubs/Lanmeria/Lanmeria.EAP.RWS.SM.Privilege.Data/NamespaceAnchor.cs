// Stand-in for the namespace Lanmeria.EAP.RWS.SM.Privilege.Data, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.SM.Privilege.Data
{
    internal static class NamespaceAnchor
    {
    }
}
