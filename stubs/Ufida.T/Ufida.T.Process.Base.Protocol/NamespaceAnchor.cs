// Stand-in for the namespace Ufida.T.Process.Base.Protocol, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Process.Base.Protocol
{
    internal static class NamespaceAnchor
    {
    }
}
