// Stand-in for the namespace Lanmeria.EAP.RWS.Base.Constants, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.Constants
{
    internal static class NamespaceAnchor
    {
    }
}
