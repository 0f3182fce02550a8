// Stand-in for Ufida.T.EAP.DataStruct.Context.AccountInfoDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class AccountInfoDTO : Ufida.T.SM.AccountInfo.DTO.AccInformationDTO
    {
        public string Value { get; set; }
    }
}
