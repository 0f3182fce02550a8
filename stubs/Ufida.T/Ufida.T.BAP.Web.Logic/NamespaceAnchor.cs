// Stand-in for the namespace Ufida.T.BAP.Web.Logic, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Web.Logic
{
    internal static class NamespaceAnchor
    {
    }
}
