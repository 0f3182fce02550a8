// Stand-in for the namespace Ufida.T.OVM.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.OVM.Base
{
    internal static class NamespaceAnchor
    {
    }
}
