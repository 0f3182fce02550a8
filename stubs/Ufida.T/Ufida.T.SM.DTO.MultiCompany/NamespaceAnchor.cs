// Stand-in for the namespace Ufida.T.SM.DTO.MultiCompany, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.DTO.MultiCompany
{
    internal static class NamespaceAnchor
    {
    }
}
