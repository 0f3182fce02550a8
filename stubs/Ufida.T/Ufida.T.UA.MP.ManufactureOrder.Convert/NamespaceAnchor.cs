// Stand-in for the namespace Ufida.T.UA.MP.ManufactureOrder.Convert, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.ManufactureOrder.Convert
{
    internal static class NamespaceAnchor
    {
    }
}
