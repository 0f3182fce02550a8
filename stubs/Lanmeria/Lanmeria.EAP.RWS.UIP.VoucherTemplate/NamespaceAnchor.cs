// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.VoucherTemplate: the files name it in a using directive, and no type of it that they use is missing yet.
namespace Lanmeria.EAP.RWS.UIP.VoucherTemplate
{
    internal static class NamespaceAnchor
    {
    }
}
