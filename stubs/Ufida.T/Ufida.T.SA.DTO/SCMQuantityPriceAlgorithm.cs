// Stand-in for Ufida.T.SA.DTO.SCMQuantityPriceAlgorithm, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMQuantityPriceAlgorithm
    {
        public SCMQuantityPriceAlgorithm()
        {
        }

        public SCMQuantityPriceAlgorithm(Dto dto, string voucherTypeCode, object p2, object p3)
        {
            throw new NotImplementedException();
        }
    }
}
