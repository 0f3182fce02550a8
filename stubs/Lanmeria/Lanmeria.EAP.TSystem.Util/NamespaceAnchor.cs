// Stand-in for the namespace Lanmeria.EAP.TSystem.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Util
{
    internal static class NamespaceAnchor
    {
    }
}
