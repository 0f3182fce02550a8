// Stand-in for the namespace Ufida.T.DI.BusinessApplication, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.BusinessApplication
{
    internal static class NamespaceAnchor
    {
    }
}
