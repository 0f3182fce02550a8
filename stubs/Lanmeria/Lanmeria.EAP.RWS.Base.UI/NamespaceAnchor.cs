// Stand-in for the namespace Lanmeria.EAP.RWS.Base.UI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.UI
{
    internal static class NamespaceAnchor
    {
    }
}
