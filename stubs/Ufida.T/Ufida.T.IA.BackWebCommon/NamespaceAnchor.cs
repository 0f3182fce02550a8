// Stand-in for the namespace Ufida.T.IA.BackWebCommon, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.IA.BackWebCommon
{
    internal static class NamespaceAnchor
    {
    }
}
