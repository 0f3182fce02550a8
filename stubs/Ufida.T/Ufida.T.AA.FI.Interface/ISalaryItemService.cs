// Stand-in for Ufida.T.AA.FI.Interface.ISalaryItemService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.FI.Interface
{
    public interface ISalaryItemService
    {
        Ufida.T.EAP.Data.UFTable FindTable(string p0, string sqlWhere);

        string SaveItemSequence(List<Ufida.T.EAP.Aop.WageItemNumber> wageItemNameIds);

        object SetMobileSumSalaryItemIndex(List<Ufida.T.AA.FI.DTO.SalaryItemDTO> p0);
    }
}
