// Stand-in for Ufida.T.SCM.Interface.IScmCommonService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Interface
{
    public interface IScmCommonService
    {
        void MustOrderByPreReceivePaymentValidate(object saleDeliveryDTO, bool p1);
    }
}
