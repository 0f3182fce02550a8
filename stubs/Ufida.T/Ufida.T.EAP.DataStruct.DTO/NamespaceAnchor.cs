// Stand-in for the namespace Ufida.T.EAP.DataStruct.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataStruct.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
