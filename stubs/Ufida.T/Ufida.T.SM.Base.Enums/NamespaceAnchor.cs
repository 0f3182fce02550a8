// Stand-in for the namespace Ufida.T.SM.Base.Enums, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Base.Enums
{
    internal static class NamespaceAnchor
    {
    }
}
