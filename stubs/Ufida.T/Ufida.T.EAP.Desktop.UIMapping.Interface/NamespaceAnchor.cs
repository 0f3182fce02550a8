// Stand-in for the namespace Ufida.T.EAP.Desktop.UIMapping.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Desktop.UIMapping.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
