// Stand-in for the namespace Lanmeria.EAP.TSystem.Logging, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Logging
{
    internal static class NamespaceAnchor
    {
    }
}
