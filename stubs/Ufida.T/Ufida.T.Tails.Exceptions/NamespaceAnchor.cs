// Stand-in for the namespace Ufida.T.Tails.Exceptions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Tails.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}
