// Stand-in for the namespace Lanmeria.EAP.RWS.Base.Managers, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.Managers
{
    internal static class NamespaceAnchor
    {
    }
}
