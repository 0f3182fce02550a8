// Stand-in for the namespace Lanmeria.EAP.AopBase.DataProvider, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.AopBase.DataProvider
{
    internal static class NamespaceAnchor
    {
    }
}
