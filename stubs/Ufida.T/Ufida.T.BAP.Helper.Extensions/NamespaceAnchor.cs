// Stand-in for the namespace Ufida.T.BAP.Helper.Extensions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Helper.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}
