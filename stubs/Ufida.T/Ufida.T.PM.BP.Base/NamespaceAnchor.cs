// Stand-in for the namespace Ufida.T.PM.BP.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PM.BP.Base
{
    internal static class NamespaceAnchor
    {
    }
}
