// Stand-in for the namespace Ufida.T.SCM.Interface.Server, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Interface.Server
{
    internal static class NamespaceAnchor
    {
    }
}
