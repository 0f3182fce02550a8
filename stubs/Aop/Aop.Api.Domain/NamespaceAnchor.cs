// Stand-in for the namespace Aop.Api.Domain, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Aop.Api.Domain
{
    internal static class NamespaceAnchor
    {
    }
}
