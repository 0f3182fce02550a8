// Stand-in for the namespace Ufida.T.DI.DTOModel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.DTOModel
{
    internal static class NamespaceAnchor
    {
    }
}
