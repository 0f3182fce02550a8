// Stand-in for the supply chain's common service (IScmCommonService): the option that orders must be paid in advance is not here, so no voucher waits for a payment.
namespace Ufida.T.SCM.Interface
{
    public class ScmCommonService : IScmCommonService
    {
        public void MustOrderByPreReceivePaymentValidate(object saleDeliveryDTO, bool p1)
        {
        }
    }
}
