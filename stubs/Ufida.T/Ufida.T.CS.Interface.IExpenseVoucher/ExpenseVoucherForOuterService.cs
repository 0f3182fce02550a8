// Stand-in for the expense vouchers' service to other modules (IExpenseVoucherForOuterService), which no part holds: the
// expense vouchers (module CS) aren't kept here, so none relates to a sales voucher and there is no relation to change.
namespace Ufida.T.CS.Interface.IExpenseVoucher
{
    public class ExpenseVoucherForOuterService : IExpenseVoucherForOuterService
    {
        public void UpdateRelation(object saleDeliveryDTO)
        {
        }

        public void DeleteRelation(object saleDeliveryDTO)
        {
        }
    }
}
