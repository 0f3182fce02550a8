// Stand-in for the namespace Ufida.T.BAP.Web.Exceptions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Web.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}
