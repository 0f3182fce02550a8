// Stand-in for the namespace Ufida.T.EAP.BusinessObject.ExceptionHandler, which the free item design page imports: an empty anchor.
namespace Ufida.T.EAP.BusinessObject.ExceptionHandler
{
    internal static class NamespaceAnchor
    {
    }
}
