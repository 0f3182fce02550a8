// Stand-in for the namespace Ufida.T.UIP.Base.SCMBaseControlLogic, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Base.SCMBaseControlLogic
{
    internal static class NamespaceAnchor
    {
    }
}
