// Stand-in for the namespace Lanmeria.EAP.TSystem.DataStruct.Filter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.DataStruct.Filter
{
    internal static class NamespaceAnchor
    {
    }
}
