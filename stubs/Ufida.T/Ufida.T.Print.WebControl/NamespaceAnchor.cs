// Stand-in for the namespace Ufida.T.Print.WebControl, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Print.WebControl
{
    internal static class NamespaceAnchor
    {
    }
}
