// Stand-in for the namespace Lanmeria.TP.EAP.Cloud.Interface.Service.Business, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.TP.EAP.Cloud.Interface.Service.Business
{
    internal static class NamespaceAnchor
    {
    }
}
