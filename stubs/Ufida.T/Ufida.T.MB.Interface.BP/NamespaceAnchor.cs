// Stand-in for the namespace Ufida.T.MB.Interface.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MB.Interface.BP
{
    internal static class NamespaceAnchor
    {
    }
}
