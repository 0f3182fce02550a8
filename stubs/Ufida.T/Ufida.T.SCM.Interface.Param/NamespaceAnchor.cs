// Stand-in for the namespace Ufida.T.SCM.Interface.Param, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Interface.Param
{
    internal static class NamespaceAnchor
    {
    }
}
