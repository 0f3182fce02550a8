// Stand-in for Ufida.T.MP.Interface.IMipVoucherService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.Interface
{
    public interface IMipVoucherService
    {
        Ufida.T.MP.DTO.MipSplitDTO GetSplitDTO(string detailID);

        List<Ufida.T.MP.DTO.MpCommonProcessDTO> QuerySteps(object userID, string p1);

        System.Collections.IList GetUnAuditBOM(string userID);

        void ClearTempDataForSecondStep(string userID);

        void GenrateBomRelation(string userID);

        Ufida.T.MP.DTO.CommonAvailableOptionDTO FindAvailableOption(string userID, string p1);

        Ufida.T.MP.DTO.MipRuleDTO FindRule(object userID);

        void SaveRule(object p0);

        void RunFirstStep(string userID, Ufida.T.MP.DTO.CommonAvailableOptionDTO option);

        void RunThridStep(string userID, int pageSize, Ufida.T.MP.DTO.MipRuleDTO rule);
    }
}
