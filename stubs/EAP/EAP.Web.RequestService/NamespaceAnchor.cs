// Stand-in for the namespace EAP.Web.RequestService, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace EAP.Web.RequestService
{
    internal static class NamespaceAnchor
    {
    }
}
