// Stand-in for Ufida.T.MP.DTO.FindSelectionFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class FindSelectionFactory
    {
        public static Ufida.T.UA.MP.ManufactureReport.FindRelation.IFindSelection GetInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherType)
        {
            throw new NotImplementedException();
        }
    }
}
