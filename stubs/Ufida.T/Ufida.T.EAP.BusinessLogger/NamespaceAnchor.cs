// Stand-in for the namespace Ufida.T.EAP.BusinessLogger, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BusinessLogger
{
    internal static class NamespaceAnchor
    {
    }
}
