// Stand-in for the namespace Ufida.T.AM.Req.Common.Req, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AM.Req.Common.Req
{
    internal static class NamespaceAnchor
    {
    }
}
