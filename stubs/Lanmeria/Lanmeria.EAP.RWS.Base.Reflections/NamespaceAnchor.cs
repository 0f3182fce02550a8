// Stand-in for the namespace Lanmeria.EAP.RWS.Base.Reflections, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.Reflections
{
    internal static class NamespaceAnchor
    {
    }
}
