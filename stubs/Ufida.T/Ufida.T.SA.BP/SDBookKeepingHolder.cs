// Stand-in for Ufida.T.SA.BP.SDBookKeepingHolder (the book of goods sent out by deliveries): the stock accounting that keeps that book is not here, so nothing is booked.
namespace Ufida.T.SA.BP
{
    public static class SDBookKeepingHolder
    {
        public static void BookKeeping(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, Ufida.T.SA.DTO.OperateType operateType)
        {
        }
    }
}
