// Stand-in for Ufida.T.SA.DTO.SaleOrderUpdateBackFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderUpdateBackFactory
    {
        public static dynamic GetInstance(Ufida.T.EAP.Domains.DTO newDTO, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherTypeDTO)
        {
            throw new NotImplementedException();
        }
    }
}
