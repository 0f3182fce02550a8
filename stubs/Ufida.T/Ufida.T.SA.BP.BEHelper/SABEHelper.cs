// Stand-in for Ufida.T.SA.BP.BEHelper.SABEHelper<T1,T2>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.BP.BEHelper
{
    public class SABEHelper<T1, T2>
    {
        public SABEHelper()
        {
        }

        public SABEHelper(Ufida.T.SA.DTO.SaleOrderDTO dto)
        {
            throw new NotImplementedException();
        }

        public void CompensationMechanism(T1 dto)
        {
            throw new NotImplementedException();
        }
    }
}
