// Stand-in for the namespace Ufida.T.DI.Pattern.DTO.Serialization, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.Pattern.DTO.Serialization
{
    internal static class NamespaceAnchor
    {
    }
}
