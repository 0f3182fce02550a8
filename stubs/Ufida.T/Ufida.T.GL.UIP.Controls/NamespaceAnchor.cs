// Stand-in: anchors the namespace Ufida.T.GL.UIP.Controls, which the files name in a using directive.
namespace Ufida.T.GL.UIP.Controls
{
    internal static class NamespaceAnchor
    {
    }
}
