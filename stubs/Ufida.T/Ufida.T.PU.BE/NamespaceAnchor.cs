// Stand-in for the namespace Ufida.T.PU.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PU.BE
{
    internal static class NamespaceAnchor
    {
    }
}
