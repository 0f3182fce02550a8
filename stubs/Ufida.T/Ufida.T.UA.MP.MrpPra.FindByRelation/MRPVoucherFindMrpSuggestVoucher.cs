// Stand-in for Ufida.T.UA.MP.MrpPra.FindByRelation.MRPVoucherFindMrpSuggestVoucher, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra.FindByRelation
{
    public class MRPVoucherFindMrpSuggestVoucher
    {
        public string GetFindCondition(object sourceVoucherId, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType, string suggestionEnumType)
        {
            throw new NotImplementedException();
        }
    }
}
