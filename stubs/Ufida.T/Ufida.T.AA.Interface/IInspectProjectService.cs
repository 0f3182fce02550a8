// Stand-in for Ufida.T.AA.Interface.IInspectProjectService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IInspectProjectService
    {
        Ufida.T.AA.DTO.InspectProjectDTO FindById(string idInspectProject);

        System.Collections.IList FindListWithLevel(string p0, string exp, int p2);
    }
}
