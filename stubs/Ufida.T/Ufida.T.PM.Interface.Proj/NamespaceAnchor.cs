// Stand-in for the namespace Ufida.T.PM.Interface.Proj, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PM.Interface.Proj
{
    internal static class NamespaceAnchor
    {
    }
}
