// Stand-in for the namespace Ufida.T.PU.Dto, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PU.Dto
{
    internal static class NamespaceAnchor
    {
    }
}
