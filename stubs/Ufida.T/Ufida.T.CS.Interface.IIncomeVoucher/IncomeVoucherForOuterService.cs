// Stand-in for the income vouchers' service to other modules (IIncomeVoucherForOuterService), which no part holds: the
// income vouchers (module CS) aren't kept here, so none relates to a sales voucher and there is no relation to change.
namespace Ufida.T.CS.Interface.IIncomeVoucher
{
    public class IncomeVoucherForOuterService : IIncomeVoucherForOuterService
    {
        public void UpdateRelation(object saleDeliveryDTO)
        {
        }

        public void DeleteRelation(object saleDeliveryDTO)
        {
        }
    }
}
