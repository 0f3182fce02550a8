// Stand-in for the namespace Ufida.T.EAP.App.Module, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.App.Module
{
    internal static class NamespaceAnchor
    {
    }
}
