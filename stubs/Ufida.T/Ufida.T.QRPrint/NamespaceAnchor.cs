// Stand-in for the namespace Ufida.T.QRPrint, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.QRPrint
{
    internal static class NamespaceAnchor
    {
    }
}
