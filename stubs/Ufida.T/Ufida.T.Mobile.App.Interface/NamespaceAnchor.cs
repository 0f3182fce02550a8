// Stand-in for the namespace Ufida.T.Mobile.App.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Mobile.App.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
