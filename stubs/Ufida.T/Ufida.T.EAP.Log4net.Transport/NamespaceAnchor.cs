// Stand-in for the namespace Ufida.T.EAP.Log4net.Transport, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Log4net.Transport
{
    internal static class NamespaceAnchor
    {
    }
}
