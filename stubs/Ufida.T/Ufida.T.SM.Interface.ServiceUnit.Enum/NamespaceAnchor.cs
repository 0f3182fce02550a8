// Stand-in for the namespace Ufida.T.SM.Interface.ServiceUnit.Enum, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Interface.ServiceUnit.Enum
{
    internal static class NamespaceAnchor
    {
    }
}
