// Stand-in for the namespace Ufida.T.EAP.WebControls.Picker, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.WebControls.Picker
{
    internal static class NamespaceAnchor
    {
    }
}
