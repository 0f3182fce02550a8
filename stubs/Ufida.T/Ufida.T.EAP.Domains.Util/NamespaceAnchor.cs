// Stand-in for the namespace Ufida.T.EAP.Domains.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Domains.Util
{
    internal static class NamespaceAnchor
    {
    }
}
