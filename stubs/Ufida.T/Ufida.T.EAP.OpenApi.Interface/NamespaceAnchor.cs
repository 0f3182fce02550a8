// Stand-in for the namespace Ufida.T.EAP.OpenApi.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.OpenApi.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
