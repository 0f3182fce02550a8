// Stand-in for Ufida.T.ME.Interface.IIntegralClear, which no part holds: written from its callers.
using System;

namespace Ufida.T.ME.Interface
{
    public interface IIntegralClear
    {
        void IntegralClearAllQuery(Ufida.T.EAP.QueryExt.DTO.IntegralClearDTO dto, Ufida.T.EAP.QueryExt.DTO.SearchStyle romSearchStyle);

        void IntegralClear(string[] ids, Ufida.T.EAP.QueryExt.DTO.IntegralClearDTO dto);

        Ufida.T.EAP.QueryExt.DTO.IntegralClearDTO GetInstance(object p0);
    }
}
