// Stand-in for the namespace Ufida.T.ProcessCenter.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ProcessCenter.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
