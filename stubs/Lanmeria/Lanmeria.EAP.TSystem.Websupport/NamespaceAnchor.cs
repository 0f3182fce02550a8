// Stand-in for the namespace Lanmeria.EAP.TSystem.Websupport, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Websupport
{
    internal static class NamespaceAnchor
    {
    }
}
