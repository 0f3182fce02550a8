// Stand-in for Ufida.T.SCM.BusinessApplication.IBusiTypeService, which no part holds: the business type archive (written
// from its callers), kept in AA_BusiType by BusiTypeService.
using System;

namespace Ufida.T.SCM.BusinessApplication
{
    public interface IBusiTypeService
    {
        Ufida.T.AA.DTO.BusiTypeDTO FindById(object idBusinessType);
    }
}
