// Stand-in for the namespace Ufida.T.SCM.UIP.Base.Common, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.UIP.Base.Common
{
    internal static class NamespaceAnchor
    {
    }
}
