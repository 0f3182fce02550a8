// Stand-in for the namespace Ufida.T.PRT.BusinessEntity, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PRT.BusinessEntity
{
    internal static class NamespaceAnchor
    {
    }
}
