// Stand-in for the namespace Ufida.T.BAP.Verify, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Verify
{
    internal static class NamespaceAnchor
    {
    }
}
