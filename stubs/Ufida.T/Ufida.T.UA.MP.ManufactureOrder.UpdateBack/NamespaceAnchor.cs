// Stand-in for the namespace Ufida.T.UA.MP.ManufactureOrder.UpdateBack, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.ManufactureOrder.UpdateBack
{
    internal static class NamespaceAnchor
    {
    }
}
