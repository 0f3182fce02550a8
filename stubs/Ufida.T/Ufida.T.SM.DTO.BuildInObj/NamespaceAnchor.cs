// Stand-in for the namespace Ufida.T.SM.DTO.BuildInObj, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.DTO.BuildInObj
{
    internal static class NamespaceAnchor
    {
    }
}
