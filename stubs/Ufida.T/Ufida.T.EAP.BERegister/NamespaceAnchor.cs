// Stand-in for the namespace Ufida.T.EAP.BERegister, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.BERegister
{
    internal static class NamespaceAnchor
    {
    }
}
