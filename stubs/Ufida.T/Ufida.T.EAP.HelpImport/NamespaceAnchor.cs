// Stand-in for the namespace Ufida.T.EAP.HelpImport, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.HelpImport
{
    internal static class NamespaceAnchor
    {
    }
}
