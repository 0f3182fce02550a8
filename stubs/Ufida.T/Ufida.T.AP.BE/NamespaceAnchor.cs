// Stand-in for the namespace Ufida.T.AP.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AP.BE
{
    internal static class NamespaceAnchor
    {
    }
}
