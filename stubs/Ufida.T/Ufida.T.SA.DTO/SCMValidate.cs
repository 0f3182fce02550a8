// Stand-in for Ufida.T.SA.DTO.SCMValidate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMValidate
    {
        public static Ufida.T.SCM.Base.Algorithm.AlgorithmHelper<Ufida.T.EAP.Domains.DTO> GetAlgorithmHelper(Ufida.T.EAP.Domains.DTO voucherDTO, string voucherType, bool isInTax)
        {
            throw new NotImplementedException();
        }

        public static bool ObjectIsnullOrEmpty(object idsourceVoucherType)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.SCM.Base.Algorithm.AlgorithmHelper<Ufida.T.EAP.Domains.DTO> GetAlgorithmHelper(SaleDeliveryDTO headSaleVoucher, string p1, bool p2, object p3)
        {
            throw new NotImplementedException();
        }
    }
}
