// Stand-in for the namespace Ufida.T.DependencyInjection, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DependencyInjection
{
    internal static class NamespaceAnchor
    {
    }
}
