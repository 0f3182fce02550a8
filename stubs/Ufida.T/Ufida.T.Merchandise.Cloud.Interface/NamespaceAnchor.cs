// Stand-in for the namespace Ufida.T.Merchandise.Cloud.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Merchandise.Cloud.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
