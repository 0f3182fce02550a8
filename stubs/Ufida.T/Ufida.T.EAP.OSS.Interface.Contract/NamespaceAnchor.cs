// Stand-in for the namespace Ufida.T.EAP.OSS.Interface.Contract, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.OSS.Interface.Contract
{
    internal static class NamespaceAnchor
    {
    }
}
