// Stand-in for the namespace Ufida.T.SM.UIP.Controller, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.UIP.Controller
{
    internal static class NamespaceAnchor
    {
    }
}
