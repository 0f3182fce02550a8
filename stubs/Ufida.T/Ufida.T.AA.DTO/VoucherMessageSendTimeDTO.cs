// Stand-in for Ufida.T.AA.DTO.VoucherMessageSendTimeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class VoucherMessageSendTimeDTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public Ufida.T.EAP.Domains.EnumItem SendTime { get; set; }
        public dynamic IdSM_VoucherMessageRule { get; set; }
    }
}
