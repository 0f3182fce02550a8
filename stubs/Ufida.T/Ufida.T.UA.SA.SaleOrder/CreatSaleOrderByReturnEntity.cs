// Stand-in for Ufida.T.UA.SA.SaleOrder.CreatSaleOrderByReturnEntity, which no part holds: what the mobile app is answered
// for a sale order that it had made (MBSaleOrderBP.CreateYYSaleOrder): the order's ID and code.

namespace Ufida.T.UA.SA.SaleOrder
{
    public class CreatSaleOrderByReturnEntity
    {
        public object ID { get; set; }
        public string Code { get; set; }
    }
}
