// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.SM, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.SM
{
    internal static class NamespaceAnchor
    {
    }
}
