// Stand-in for the namespace Lanmeria.TP.EAP.Cloud.DTO.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.TP.EAP.Cloud.DTO.Util
{
    internal static class NamespaceAnchor
    {
    }
}
