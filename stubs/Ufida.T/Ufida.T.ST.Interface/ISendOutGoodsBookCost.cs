// Stand-in for Ufida.T.ST.Interface.ISendOutGoodsBookCost, which no part holds: written from its callers.
using System;

namespace Ufida.T.ST.Interface
{
    public interface ISendOutGoodsBookCost
    {
        void UnDoAccount(object saleDeliveryDTO);
    }
}
