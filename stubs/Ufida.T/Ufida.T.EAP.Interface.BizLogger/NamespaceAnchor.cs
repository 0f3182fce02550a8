// Stand-in for the namespace Ufida.T.EAP.Interface.BizLogger, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Interface.BizLogger
{
    internal static class NamespaceAnchor
    {
    }
}
