// Stand-in for the namespace Ufida.T.DI.ScriptPub, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.ScriptPub
{
    internal static class NamespaceAnchor
    {
    }
}
