// Stand-in for the namespace Ufida.T.AM.BaseData.DTOIntf, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AM.BaseData.DTOIntf
{
    internal static class NamespaceAnchor
    {
    }
}
