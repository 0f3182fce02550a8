// Stand-in for Ufida.T.SA.DTO.SCMQuantityPriceAlgorithm, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMQuantityPriceAlgorithm
    {
        public SCMQuantityPriceAlgorithm()
        {
        }

        public SCMQuantityPriceAlgorithm(Ufida.T.EAP.Domains.DTO dto, string voucherTypeCode, Func<Ufida.T.EAP.Domains.DTO, System.Collections.IEnumerable> p2, Func<dynamic, dynamic> p3)
        {
            throw new NotImplementedException();
        }

        public void Algorithm()
        {
            throw new NotImplementedException();
        }
    }
}
