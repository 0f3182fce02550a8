// Stand-in for the namespace Aggrid4NetControls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Aggrid4NetControls
{
    internal static class NamespaceAnchor
    {
    }
}
