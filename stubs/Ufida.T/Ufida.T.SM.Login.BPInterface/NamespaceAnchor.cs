// Stand-in for the namespace Ufida.T.SM.Login.BPInterface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Login.BPInterface
{
    internal static class NamespaceAnchor
    {
    }
}
