// Stand-in for Ufida.T.SM.MessageCenter.DTO.MessageAssociateInfoDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.MessageCenter.DTO
{
    public class MessageAssociateInfoDTO
    {
        public string AssociateField { get; set; }
    }
}
