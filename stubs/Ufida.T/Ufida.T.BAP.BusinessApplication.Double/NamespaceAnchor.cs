// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.Double, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.Double
{
    internal static class NamespaceAnchor
    {
    }
}
