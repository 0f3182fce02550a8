// Stand-in for the namespace Lanmeria.EAP.RWS.Base.Actions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.Actions
{
    internal static class NamespaceAnchor
    {
    }
}
