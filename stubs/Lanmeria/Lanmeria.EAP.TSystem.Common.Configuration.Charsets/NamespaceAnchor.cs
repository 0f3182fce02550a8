// Stand-in for the namespace Lanmeria.EAP.TSystem.Common.Configuration.Charsets, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Common.Configuration.Charsets
{
    internal static class NamespaceAnchor
    {
    }
}
