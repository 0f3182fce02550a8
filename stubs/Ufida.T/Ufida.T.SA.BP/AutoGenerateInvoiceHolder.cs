// Stand-in for Ufida.T.SA.BP.AutoGenerateInvoiceHolder (the expense vouchers that a delivery's fees make at once): the expense module is not here, so none is made.
namespace Ufida.T.SA.BP
{
    public static class AutoGenerateInvoiceHolder
    {
        public static void Execute(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, Ufida.T.SA.DTO.OperateType operateType)
        {
        }
    }
}
