// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.Handler, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.Handler
{
    internal static class NamespaceAnchor
    {
    }
}
