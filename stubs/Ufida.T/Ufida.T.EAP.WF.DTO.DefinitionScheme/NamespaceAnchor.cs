// Stand-in for the namespace Ufida.T.EAP.WF.DTO.DefinitionScheme, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WF.DTO.DefinitionScheme
{
    internal static class NamespaceAnchor
    {
    }
}
