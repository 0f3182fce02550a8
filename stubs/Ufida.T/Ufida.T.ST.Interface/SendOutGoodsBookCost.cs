// Stand-in for the stock module's cost book of goods sent out (ISendOutGoodsBookCost), which no part holds: the stock costing
// isn't here, and a delivery's audit books nothing (AbstractSalesBP.DoAccount), so there is nothing to take back.
namespace Ufida.T.ST.Interface
{
    public class SendOutGoodsBookCost : ISendOutGoodsBookCost
    {
        public void UnDoAccount(object saleDeliveryDTO)
        {
        }
    }
}
