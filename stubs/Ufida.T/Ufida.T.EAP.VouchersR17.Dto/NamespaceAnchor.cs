// Stand-in for the namespace Ufida.T.EAP.VouchersR17.Dto, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.VouchersR17.Dto
{
    internal static class NamespaceAnchor
    {
    }
}
