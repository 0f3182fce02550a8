// Stand-in for the namespace Ufida.T.UIP.Base.ControlLogic, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Base.ControlLogic
{
    internal static class NamespaceAnchor
    {
    }
}
