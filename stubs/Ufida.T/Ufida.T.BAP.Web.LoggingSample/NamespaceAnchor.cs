// Stand-in for the namespace Ufida.T.BAP.Web.LoggingSample, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Web.LoggingSample
{
    internal static class NamespaceAnchor
    {
    }
}
