// Stand-in for Ufida.T.MP.Interface.IMrpSuggestVoucherService, which no part holds: the MRP suggestion service (written
// from its callers), which 005's MrpSuggestVoucherBp implements.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ufida.T.MP.Interface
{
    public interface IMrpSuggestVoucherService
    {
        Ufida.T.MP.DTO.MrpRuleDTO FindRule(string userID, string typeCode);

        IList FindListWithLevel(string p0, string where, int p2);

        void SyncReferenceProperty(List<Ufida.T.MP.DTO.MRPSuggestionDTO> p0);

        IList FindList(string suggestField, string p1);

        void OpenFromMRPVoucher(Ufida.T.MP.DTO.MRPSuggestionDTO p0);

        void CloseFromMRPVoucher(Ufida.T.MP.DTO.MRPSuggestionDTO p0);

        void DeleteByMRPDTOId(int p0);

        void DeleteFromMRPVoucher(Ufida.T.MP.DTO.MRPSuggestionDTO p0);

        int FindTotalCount(Ufida.T.MP.DTO.MRPSuggestionDTO p0, string p1);

        IList<Ufida.T.EAP.Domains.EnumItem> GetInventoryClassLev();

        void SaveRule(Ufida.T.MP.DTO.MrpRuleDTO mrpRuleDTO);
    }
}
