// Stand-in for Ufida.T.SCM.BusinessApplication.Convertor.SaleDeliveryConvertor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.BusinessApplication.Convertor
{
    public class SaleDeliveryConvertor
    {
        public void UpdateCollaborateData(object p0, object idCollaborateUpVoucher, object p2)
        {
            throw new NotImplementedException();
        }
    }
}
