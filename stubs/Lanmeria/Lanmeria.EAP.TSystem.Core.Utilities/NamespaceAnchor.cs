// Stand-in for the namespace Lanmeria.EAP.TSystem.Core.Utilities, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Core.Utilities
{
    internal static class NamespaceAnchor
    {
    }
}
