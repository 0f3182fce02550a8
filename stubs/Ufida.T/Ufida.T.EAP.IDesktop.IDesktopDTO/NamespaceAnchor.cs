// Stand-in for the namespace Ufida.T.EAP.IDesktop.IDesktopDTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.IDesktop.IDesktopDTO
{
    internal static class NamespaceAnchor
    {
    }
}
