// Stand-in for the namespace Lanmeria.EAP.RWS.Controller.Richclient, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Controller.Richclient
{
    internal static class NamespaceAnchor
    {
    }
}
