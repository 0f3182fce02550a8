// Stand-in for Ufida.T.AA.Interface.IInvLocationService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public interface IInvLocationService
    {
        Ufida.T.AA.DTO.InvLocationDTO FindById(string p0);

        List<dynamic> FindList(string where);

        Ufida.T.EAP.Data.UFTable FindTable(string strWhere);

        dynamic FindTable(string p0, string p1);

        string Copy(object p0, object p1, object p2, object p3);
    }
}
