// Stand-in for Ufida.T.EAP.Privilege.Interface.IReplenishmentPriorityLevelService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IReplenishmentPriorityLevelService
    {
        System.Collections.IList Select(string where);

        void Delete(List<Ufida.T.AA.DTO.ReplenishmentPriorityLevelDTO> deleteDtoList);

        void Update(List<Ufida.T.AA.DTO.ReplenishmentPriorityLevelDTO> updateDtoList);

        void Create(List<Ufida.T.AA.DTO.ReplenishmentPriorityLevelDTO> newDtoList);
    }
}
