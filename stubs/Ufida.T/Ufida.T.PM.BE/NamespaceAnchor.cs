// Stand-in for the namespace Ufida.T.PM.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PM.BE
{
    internal static class NamespaceAnchor
    {
    }
}
