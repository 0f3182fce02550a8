// Stand-in: anchors the namespace Ufida.T.GL.UIP.Common, which the files name in a using directive.
namespace Ufida.T.GL.UIP.Common
{
    internal static class NamespaceAnchor
    {
    }
}
