// Stand-in for the namespace Lanmeria.EAP.TSystem.ClientProxy, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.ClientProxy
{
    internal static class NamespaceAnchor
    {
    }
}
