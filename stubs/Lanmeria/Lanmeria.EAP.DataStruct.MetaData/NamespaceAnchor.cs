// Stand-in for the namespace Lanmeria.EAP.DataStruct.MetaData, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.DataStruct.MetaData
{
    internal static class NamespaceAnchor
    {
    }
}
