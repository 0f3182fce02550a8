// Stand-in for the namespace Lanmeria.EAP.DataStruct.CollectionStruct, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.DataStruct.CollectionStruct
{
    internal static class NamespaceAnchor
    {
    }
}
