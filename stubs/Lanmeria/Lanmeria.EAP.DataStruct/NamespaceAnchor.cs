// Stand-in for the namespace Lanmeria.EAP.DataStruct, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.DataStruct
{
    internal static class NamespaceAnchor
    {
    }
}
