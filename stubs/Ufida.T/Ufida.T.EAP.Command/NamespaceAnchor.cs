// Stand-in for the namespace Ufida.T.EAP.Command, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Command
{
    internal static class NamespaceAnchor
    {
    }
}
