// Stand-in for the namespace Ufida.T.SCM.Privilege, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Privilege
{
    internal static class NamespaceAnchor
    {
    }
}
