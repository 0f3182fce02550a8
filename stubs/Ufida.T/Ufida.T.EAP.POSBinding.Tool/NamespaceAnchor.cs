// Stand-in for the namespace Ufida.T.EAP.POSBinding.Tool, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.POSBinding.Tool
{
    internal static class NamespaceAnchor
    {
    }
}
