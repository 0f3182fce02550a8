// Stand-in for the namespace Ufida.T.SA.BE.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.BE.Base
{
    internal static class NamespaceAnchor
    {
    }
}
