// Stand-in for the namespace Ufida.T.EAP.MessageCenter.Business, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MessageCenter.Business
{
    internal static class NamespaceAnchor
    {
    }
}
