// Stand-in for the namespace Ufida.T.SCM.Interface.RealInvCheck, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Interface.RealInvCheck
{
    internal static class NamespaceAnchor
    {
    }
}
