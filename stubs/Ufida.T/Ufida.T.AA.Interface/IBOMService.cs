// Stand-in for Ufida.T.AA.Interface.IBOMService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public interface IBOMService
    {
        string GetRowAuth();

        void DeleteBOMByID(string whereCause);

        string GetRowAuth2();

        Ufida.T.EAP.Data.UFTable FindTable(string p0);

        Ufida.T.EAP.Data.UFTable FindTable(string p0, string filter);

        List<dynamic> FindList(string p0);

        List<dynamic> FindList(string p0, string p1);

        dynamic FindByIdNoAuth(string bOMId);

        dynamic FindById(string originalBOMID);

        int GetBomDepthWithoutPhantom(object bomDTO, bool p1);

        void CreateForTotalCopy(object tempBomDTO);
    }
}
