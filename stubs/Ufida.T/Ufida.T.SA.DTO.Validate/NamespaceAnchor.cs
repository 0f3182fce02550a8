// Stand-in for the namespace Ufida.T.SA.DTO.Validate, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.Validate
{
    internal static class NamespaceAnchor
    {
    }
}
