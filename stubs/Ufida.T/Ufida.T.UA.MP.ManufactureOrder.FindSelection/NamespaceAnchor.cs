// Stand-in for the namespace Ufida.T.UA.MP.ManufactureOrder.FindSelection, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.ManufactureOrder.FindSelection
{
    internal static class NamespaceAnchor
    {
    }
}
