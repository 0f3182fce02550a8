// Stand-in for the namespace Ufida.T.BAPReferenceWeb, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAPReferenceWeb
{
    internal static class NamespaceAnchor
    {
    }
}
