// Stand-in for the namespace Ufida.T.CM.BE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CM.BE
{
    internal static class NamespaceAnchor
    {
    }
}
