// Stand-in for the namespace Lanmeria.EAP.RWS.Base.RequestResponse, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.RequestResponse
{
    internal static class NamespaceAnchor
    {
    }
}
