// Stand-in for the namespace Ufida.T.CodeBehind._System, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CodeBehind._System
{
    internal static class NamespaceAnchor
    {
    }
}
