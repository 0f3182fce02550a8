// Stand-in for the namespace Ufida.T.EAP.QueryExt.InnerDTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.QueryExt.InnerDTO
{
    internal static class NamespaceAnchor
    {
    }
}
