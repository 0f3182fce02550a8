// Stand-in for the namespace Ufida.T.EAP.BusinessApplication.Exception, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BusinessApplication.Exception
{
    internal static class NamespaceAnchor
    {
    }
}
