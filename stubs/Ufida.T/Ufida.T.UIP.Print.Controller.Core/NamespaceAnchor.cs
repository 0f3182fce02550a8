// Stand-in for the namespace Ufida.T.UIP.Print.Controller.Core, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Print.Controller.Core
{
    internal static class NamespaceAnchor
    {
    }
}
