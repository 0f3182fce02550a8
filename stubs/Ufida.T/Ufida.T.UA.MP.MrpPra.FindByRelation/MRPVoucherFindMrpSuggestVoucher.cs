// Stand-in for Ufida.T.UA.MP.MrpPra.FindByRelation.MRPVoucherFindMrpSuggestVoucher, which no part holds: written from its
// callers; the OQL condition on the MRP suggestions that an MRP voucher made.
using System;

namespace Ufida.T.UA.MP.MrpPra.FindByRelation
{
    public class MRPVoucherFindMrpSuggestVoucher
    {
        /// <summary>The suggestions of the MRP voucher of the ID, of the suggestion type of the code (MRPSuggestionType: PU,
        /// MP, OM) where one is given.</summary>
        public string GetFindCondition(object sourceVoucherId, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType, string suggestionEnumType)
        {
            string where = "IdMRPDTO = '" + Convert.ToString(sourceVoucherId).Replace("'", "''") + "'";
            return string.IsNullOrEmpty(suggestionEnumType) ? where : where + " and SuggestionType.Code = '" + suggestionEnumType.Replace("'", "''") + "'";
        }
    }
}
