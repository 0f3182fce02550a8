// Stand-in for the namespace Ufida.T.Message, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Message
{
    internal static class NamespaceAnchor
    {
    }
}
