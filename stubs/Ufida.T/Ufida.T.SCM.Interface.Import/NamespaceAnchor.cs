// Stand-in for the namespace Ufida.T.SCM.Interface.Import, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Interface.Import
{
    internal static class NamespaceAnchor
    {
    }
}
