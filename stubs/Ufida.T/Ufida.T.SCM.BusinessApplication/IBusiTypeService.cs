// Stand-in for Ufida.T.SCM.BusinessApplication.IBusiTypeService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.BusinessApplication
{
    public interface IBusiTypeService
    {
        Ufida.T.AA.DTO.BusiTypeDTO FindById(string idBusinessType);
    }
}
