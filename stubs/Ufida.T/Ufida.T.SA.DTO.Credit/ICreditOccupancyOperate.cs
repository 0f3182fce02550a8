// Stand-in for Ufida.T.SA.DTO.Credit.ICreditOccupancyOperate, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO.Credit
{
    public interface ICreditOccupancyOperate
    {
        void SetIsSave(bool p0);

        List<Ufida.T.SA.DTO.CreditOccupancyDTO> GetCreditOccupancyVarianceValue(Ufida.T.EAP.Domains.EnumItem operationType);
    }
}
