// Stand-in for the namespace Ufida.T.SCM.Base.BusinessContext, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Base.BusinessContext
{
    internal static class NamespaceAnchor
    {
    }
}
