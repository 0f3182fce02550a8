// Stand-in for Ufida.T.CM.Interface.IOptionSetting, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.CM.Interface
{
    public interface IOptionSetting
    {
        List<Ufida.T.EAP.QueryExt.DTO.DepartmentLevAndClerkDTO> FindDepartmentLevAndClerkList(string sql);

        Dictionary<string, object> BatchUpdateVisitFlow(string depIds, string flow);
    }
}
