// Stand-in for the namespace Ufida.T.EAP.DTOAndExcelTransfer.Proxy, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DTOAndExcelTransfer.Proxy
{
    internal static class NamespaceAnchor
    {
    }
}
