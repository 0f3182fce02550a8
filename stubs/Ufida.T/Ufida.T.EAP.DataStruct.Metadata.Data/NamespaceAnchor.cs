// Stand-in for the namespace Ufida.T.EAP.DataStruct.Metadata.Data, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataStruct.Metadata.Data
{
    internal static class NamespaceAnchor
    {
    }
}
