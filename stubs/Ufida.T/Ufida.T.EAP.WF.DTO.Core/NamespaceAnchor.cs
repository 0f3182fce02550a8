// Stand-in for the namespace Ufida.T.EAP.WF.DTO.Core, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WF.DTO.Core
{
    internal static class NamespaceAnchor
    {
    }
}
