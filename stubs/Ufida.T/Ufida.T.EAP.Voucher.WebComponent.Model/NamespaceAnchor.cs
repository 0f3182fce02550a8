// Stand-in for the namespace Ufida.T.EAP.Voucher.WebComponent.Model, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Voucher.WebComponent.Model
{
    internal static class NamespaceAnchor
    {
    }
}
