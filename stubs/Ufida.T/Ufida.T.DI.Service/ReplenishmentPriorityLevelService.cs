// Stand-in for the replenishment tools' priority level service (IReplenishmentPriorityLevelService), which no part
// holds: keeps the priority rows given to it in memory, each under its ID (a new row gets the next one).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Privilege.Interface;

namespace Ufida.T.DI.Service
{
    public class ReplenishmentPriorityLevelService : IReplenishmentPriorityLevelService
    {
        private readonly List<ReplenishmentPriorityLevelDTO> rows = new List<ReplenishmentPriorityLevelDTO>();
        private int lastId;

        /// <summary>The rows kept; the page asks for all of them (an empty condition), the only one understood.</summary>
        public IList Select(string where)
        {
            if (!string.IsNullOrWhiteSpace(where))
            {
                throw new NotSupportedException("Priority level condition not understood: " + where);
            }
            lock (rows)
            {
                return rows.ToList();
            }
        }

        public void Delete(List<ReplenishmentPriorityLevelDTO> deleteDtoList)
        {
            lock (rows)
            {
                rows.RemoveAll(r => deleteDtoList.Any(d => d.ID == r.ID));
            }
        }

        public void Update(List<ReplenishmentPriorityLevelDTO> updateDtoList)
        {
            lock (rows)
            {
                foreach (ReplenishmentPriorityLevelDTO dto in updateDtoList)
                {
                    int index = rows.FindIndex(r => r.ID == dto.ID);
                    if (index >= 0)
                    {
                        dto.Status = Ufida.T.EAP.Domains.DTOStatus.Unchanged;
                        rows[index] = dto;
                    }
                }
            }
        }

        public void Create(List<ReplenishmentPriorityLevelDTO> newDtoList)
        {
            lock (rows)
            {
                foreach (ReplenishmentPriorityLevelDTO dto in newDtoList)
                {
                    dto.ID = (++lastId).ToString();
                    dto.Status = Ufida.T.EAP.Domains.DTOStatus.Unchanged;
                    rows.Add(dto);
                }
            }
        }
    }
}
