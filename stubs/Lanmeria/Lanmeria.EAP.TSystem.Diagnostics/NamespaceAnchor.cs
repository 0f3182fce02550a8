// Stand-in for the namespace Lanmeria.EAP.TSystem.Diagnostics, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Diagnostics
{
    internal static class NamespaceAnchor
    {
    }
}
