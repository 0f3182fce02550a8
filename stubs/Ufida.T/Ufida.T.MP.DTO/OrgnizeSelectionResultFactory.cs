// Stand-in for Ufida.T.MP.DTO.OrgnizeSelectionResultFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class OrgnizeSelectionResultFactory
    {
        public static Ufida.T.MP.Interface.IOrgnizeSelectionResult GetInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherType)
        {
            throw new NotImplementedException();
        }
    }
}
