// Stand-in for Ufida.T.AA.Interface.IECodeSetingService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IECodeSetingService
    {
        Ufida.T.AA.DTO.ECodeSetingDTO GetECodeSetingDTO();

        void ResetEcodeSetingCache();

        void Save(Ufida.T.AA.DTO.ECodeSetingDTO ecodeSetingDto);
    }
}
