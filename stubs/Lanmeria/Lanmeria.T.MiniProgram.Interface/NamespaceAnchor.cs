// Stand-in for the namespace Lanmeria.T.MiniProgram.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.T.MiniProgram.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
