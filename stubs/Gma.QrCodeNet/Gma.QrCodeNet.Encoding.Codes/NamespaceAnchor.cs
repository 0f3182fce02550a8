// Stand-in for the namespace Gma.QrCodeNet.Encoding.Codes, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Gma.QrCodeNet.Encoding.Codes
{
    internal static class NamespaceAnchor
    {
    }
}
