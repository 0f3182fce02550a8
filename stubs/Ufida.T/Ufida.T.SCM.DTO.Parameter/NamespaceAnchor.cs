// Stand-in for the namespace Ufida.T.SCM.DTO.Parameter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.DTO.Parameter
{
    internal static class NamespaceAnchor
    {
    }
}
