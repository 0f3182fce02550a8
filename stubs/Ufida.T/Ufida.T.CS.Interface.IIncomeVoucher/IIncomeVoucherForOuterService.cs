// Stand-in for Ufida.T.CS.Interface.IIncomeVoucher.IIncomeVoucherForOuterService, which no part holds: written from its callers.
using System;

namespace Ufida.T.CS.Interface.IIncomeVoucher
{
    public interface IIncomeVoucherForOuterService
    {
        void UpdateRelation(object saleDeliveryDTO);

        void DeleteRelation(object saleDeliveryDTO);
    }
}
