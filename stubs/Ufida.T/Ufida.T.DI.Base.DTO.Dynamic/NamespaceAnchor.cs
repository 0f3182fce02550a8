// Stand-in for the namespace Ufida.T.DI.Base.DTO.Dynamic, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.Base.DTO.Dynamic
{
    internal static class NamespaceAnchor
    {
    }
}
