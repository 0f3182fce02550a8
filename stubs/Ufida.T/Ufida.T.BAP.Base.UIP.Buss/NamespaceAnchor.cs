// Stand-in for the namespace Ufida.T.BAP.Base.UIP.Buss, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.UIP.Buss
{
    internal static class NamespaceAnchor
    {
    }
}
