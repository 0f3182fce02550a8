// Stand-in for Ufida.T.MP.Interface.IMrpSuggestVoucherService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.Interface
{
    public interface IMrpSuggestVoucherService
    {
        Ufida.T.MP.DTO.MrpRuleDTO FindRule(string userID, string typeCode);

        System.Collections.IList FindListWithLevel(string p0, string where, int p2);

        void SyncReferenceProperty(List<Ufida.T.MP.DTO.MRPSuggestionDTO> p0);

        List<dynamic> FindList(string suggestField, string p1);

        void OpenFromMRPVoucher(Ufida.T.MP.DTO.MRPSuggestionDTO p0);

        void CloseFromMRPVoucher(Ufida.T.MP.DTO.MRPSuggestionDTO p0);

        void DeleteByMRPDTOId(int p0);

        void DeleteFromMRPVoucher(Ufida.T.MP.DTO.MRPSuggestionDTO p0);

        int FindTotalCount(Ufida.T.MP.DTO.MRPSuggestionDTO p0, string p1);

        IList<Ufida.T.EAP.Domains.EnumItem> GetInventoryClassLev();

        void SaveRule(Ufida.T.MP.DTO.MrpRuleDTO mrpRuleDTO);
    }
}
