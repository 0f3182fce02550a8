// Stand-in for the namespace com.ufida.security.digest, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace com.ufida.security.digest
{
    internal static class NamespaceAnchor
    {
    }
}
