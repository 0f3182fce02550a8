// Stand-in for the namespace Ufida.T.EAP.DataStruct.Metadata, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataStruct.Metadata
{
    internal static class NamespaceAnchor
    {
    }
}
