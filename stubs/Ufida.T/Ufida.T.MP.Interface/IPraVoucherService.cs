// Stand-in for Ufida.T.MP.Interface.IPraVoucherService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.Interface
{
    public interface IPraVoucherService
    {
        Ufida.T.EAP.Domains.DTO FindRule(object p0);

        void SaveRule(Ufida.T.EAP.Domains.DTO ruleDTO);

        Ufida.T.MP.DTO.PraSourceTypeDTO FindPraSourceType();

        void SetAlgorithmContext();

        void InitSteps(bool p0);

        int GetMrpPraErrorStep();

        string GetMrpPraErrorCode();

        List<Ufida.T.MP.DTO.StepMessageDTO> QuerySteps(bool p0);

        Ufida.T.MP.DTO.ITimeAqOption FindPraOption();

        void RunAlgorithm(Ufida.T.MP.DTO.PraVoucherDTO mrpVoucherDTO, Ufida.T.MP.DTO.SourceTypeEnum sourceType, Ufida.T.MP.DTO.ITimeAqOption timeAq);

        void GenrateBomRelation(object iD);
    }
}
