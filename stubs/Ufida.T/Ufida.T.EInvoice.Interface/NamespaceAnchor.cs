// Stand-in for the namespace Ufida.T.EInvoice.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EInvoice.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
