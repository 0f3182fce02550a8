// Stand-in for the namespace Ufida.T.SM.UIP.Checkin.BQ.Constants, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.UIP.Checkin.BQ.Constants
{
    internal static class NamespaceAnchor
    {
    }
}
