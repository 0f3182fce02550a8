// Stand-in for the namespace Ufida.T.SCM.Commands.VoucherDetails, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Commands.VoucherDetails
{
    internal static class NamespaceAnchor
    {
    }
}
