// Stand-in for the namespace Ufida.T.IWF.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.IWF.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
