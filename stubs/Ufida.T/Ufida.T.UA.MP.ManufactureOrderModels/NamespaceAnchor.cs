// Stand-in for the namespace Ufida.T.UA.MP.ManufactureOrderModels, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.ManufactureOrderModels
{
    internal static class NamespaceAnchor
    {
    }
}
