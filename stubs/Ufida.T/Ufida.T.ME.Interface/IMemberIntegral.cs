// Stand-in for Ufida.T.ME.Interface.IMemberIntegral, which no part holds: written from its callers.
using System;

namespace Ufida.T.ME.Interface
{
    public interface IMemberIntegral
    {
        bool MemberStateAllDataCheck(Ufida.T.EAP.QueryExt.DTO.SearchStyle romSearchStyle);

        bool MemberStateSelectDataCheck(string[] ids, Ufida.T.EAP.QueryExt.DTO.SearchStyle romSearchStyle);
    }
}
