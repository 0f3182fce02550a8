// Stand-in for the namespace Ufida.T.FI.Main.FI_FCWS, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.Main.FI_FCWS
{
    internal static class NamespaceAnchor
    {
    }
}
