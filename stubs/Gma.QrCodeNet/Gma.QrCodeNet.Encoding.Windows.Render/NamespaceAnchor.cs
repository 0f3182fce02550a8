// Stand-in for the namespace Gma.QrCodeNet.Encoding.Windows.Render, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    internal static class NamespaceAnchor
    {
    }
}
