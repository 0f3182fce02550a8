// Stand-in for the namespace Ufida.T.EAP.CommonInterface.StartDateAndDuration, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.CommonInterface.StartDateAndDuration
{
    internal static class NamespaceAnchor
    {
    }
}
