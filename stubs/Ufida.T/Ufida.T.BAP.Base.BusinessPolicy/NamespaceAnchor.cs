// Stand-in for the namespace Ufida.T.BAP.Base.BusinessPolicy, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.BusinessPolicy
{
    internal static class NamespaceAnchor
    {
    }
}
