// Stand-in for the namespace Ufida.T.SD.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SD.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
