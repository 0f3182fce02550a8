// Stand-in for the namespace Ufida.T.UpgradeAssistant, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UpgradeAssistant
{
    internal static class NamespaceAnchor
    {
    }
}
