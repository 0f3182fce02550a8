// Stand-in for the namespace Ufida.T.STModuleIF, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.STModuleIF
{
    internal static class NamespaceAnchor
    {
    }
}
