// Stand-in for the namespace Lanmeria.T.MiniProgram.Model.Response.Api, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.T.MiniProgram.Model.Response.Api
{
    internal static class NamespaceAnchor
    {
    }
}
