// Stand-in for the namespace Ufida.T.BAP.DataTransfer, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.DataTransfer
{
    internal static class NamespaceAnchor
    {
    }
}
