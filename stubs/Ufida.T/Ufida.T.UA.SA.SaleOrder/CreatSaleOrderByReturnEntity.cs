// Stand-in for Ufida.T.UA.SA.SaleOrder.CreatSaleOrderByReturnEntity, which no part holds: written from its callers.

namespace Ufida.T.UA.SA.SaleOrder
{
    public class CreatSaleOrderByReturnEntity
    {
    }
}
