// Stand-in for the namespace Ufida.T.UA.MP.ManufactureOrder.FindRelation, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.ManufactureOrder.FindRelation
{
    internal static class NamespaceAnchor
    {
    }
}
