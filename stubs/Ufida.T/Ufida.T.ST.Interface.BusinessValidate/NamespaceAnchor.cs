// Stand-in for the namespace Ufida.T.ST.Interface.BusinessValidate, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ST.Interface.BusinessValidate
{
    internal static class NamespaceAnchor
    {
    }
}
