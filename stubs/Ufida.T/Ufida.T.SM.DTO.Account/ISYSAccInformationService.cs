// Stand-in for Ufida.T.SM.DTO.Account.ISYSAccInformationService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.DTO.Account
{
    public interface ISYSAccInformationService
    {
        void Update(List<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> acclistDto);
    }
}
