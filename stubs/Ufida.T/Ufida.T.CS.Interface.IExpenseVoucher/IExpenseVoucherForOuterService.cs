// Stand-in for Ufida.T.CS.Interface.IExpenseVoucher.IExpenseVoucherForOuterService, which no part holds: written from its callers.
using System;

namespace Ufida.T.CS.Interface.IExpenseVoucher
{
    public interface IExpenseVoucherForOuterService
    {
        void UpdateRelation(object saleDeliveryDTO);

        void DeleteRelation(object saleDeliveryDTO);
    }
}
