// Stand-in for the namespace Ufida.T.Footstone.AmountControl, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Footstone.AmountControl
{
    internal static class NamespaceAnchor
    {
    }
}
