// Stand-in for the namespace Ufida.T.EAP.Utils.Xml, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Utils.Xml
{
    internal static class NamespaceAnchor
    {
    }
}
