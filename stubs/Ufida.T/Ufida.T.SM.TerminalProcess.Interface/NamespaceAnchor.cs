// Stand-in for the namespace Ufida.T.SM.TerminalProcess.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.TerminalProcess.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
