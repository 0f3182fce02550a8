// Stand-in for the namespace Ufida.T.BAP.Msg, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Msg
{
    internal static class NamespaceAnchor
    {
    }
}
