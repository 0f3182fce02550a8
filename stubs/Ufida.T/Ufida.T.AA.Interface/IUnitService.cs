// Stand-in for Ufida.T.AA.Interface.IUnitService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public interface IUnitService
    {
        Ufida.T.AA.DTO.UnitDTO FindById(object idUnit);

        List<dynamic> FindList(string p0, object p1);

        System.Collections.IList FindList(string p0);

        dynamic FindByIdNoAuth(object idunit);

        List<dynamic> FindListWithLevel(string p0, object p1, int p2);
    }
}
