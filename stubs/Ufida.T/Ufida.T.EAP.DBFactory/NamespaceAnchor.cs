// Stand-in for the namespace Ufida.T.EAP.DBFactory, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DBFactory
{
    internal static class NamespaceAnchor
    {
    }
}
