// Stand-in for the namespace Ufida.T.Component, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Component
{
    internal static class NamespaceAnchor
    {
    }
}
