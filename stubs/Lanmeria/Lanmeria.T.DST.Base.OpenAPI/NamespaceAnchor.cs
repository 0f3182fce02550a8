// Stand-in for the namespace Lanmeria.T.DST.Base.OpenAPI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.T.DST.Base.OpenAPI
{
    internal static class NamespaceAnchor
    {
    }
}
