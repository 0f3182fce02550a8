// Stand-in for the namespace Ufida.T.EAP.AopBase.Exception, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.AopBase.Exception
{
    internal static class NamespaceAnchor
    {
    }
}
