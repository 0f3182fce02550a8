// Stand-in for the namespace Ufida.T.EAP.Core.Exception, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Core.Exception
{
    internal static class NamespaceAnchor
    {
    }
}
