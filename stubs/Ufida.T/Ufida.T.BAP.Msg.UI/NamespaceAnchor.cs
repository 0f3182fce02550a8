// Stand-in for the namespace Ufida.T.BAP.Msg.UI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Msg.UI
{
    internal static class NamespaceAnchor
    {
    }
}
