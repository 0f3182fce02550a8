// Stand-in for the namespace Ufida.T.T9MDR.UIP.DomainSetup.EnumRef, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.T9MDR.UIP.DomainSetup.EnumRef
{
    internal static class NamespaceAnchor
    {
    }
}
