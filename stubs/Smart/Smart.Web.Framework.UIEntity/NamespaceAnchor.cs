// Stand-in for the namespace Smart.Web.Framework.UIEntity, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Smart.Web.Framework.UIEntity
{
    internal static class NamespaceAnchor
    {
    }
}
