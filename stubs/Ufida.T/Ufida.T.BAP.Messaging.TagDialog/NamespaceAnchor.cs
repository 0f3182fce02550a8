// Stand-in for the namespace Ufida.T.BAP.Messaging.TagDialog, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Messaging.TagDialog
{
    internal static class NamespaceAnchor
    {
    }
}
