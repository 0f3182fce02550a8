// Stand-in for the namespace Ufida.T.Uop.Net.Http, which the partner address page imports: an empty anchor (its HTTP
// client, THttp, is Ufida.T.EAP.NetJoin.Utility's, which that page imports as well).
namespace Ufida.T.Uop.Net.Http
{
    internal static class NamespaceAnchor
    {
    }
}
