// Stand-in for the namespace Ufida.T.Usability, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Usability
{
    internal static class NamespaceAnchor
    {
    }
}
