// Stand-in for the namespace Lanmeria.EAP.TSystem.Tools, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Tools
{
    internal static class NamespaceAnchor
    {
    }
}
