// Stand-in for the namespace Ufida.T.EAP.Data.Filter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Data.Filter
{
    internal static class NamespaceAnchor
    {
    }
}
