// Stand-in for Ufida.T.EAP.DTS.DTO.FailLogDTO, one failed row of an import: its message and the row.
using System;

namespace Ufida.T.EAP.DTS.DTO
{
    public class FailLogDTO
    {
        public FailLogDTO()
        {
        }

        public FailLogDTO(object failMsg, Ufida.T.EAP.Domains.DTO childDto)
        {
            FailMsg = failMsg == null ? null : failMsg.ToString();
            Dto = childDto;
        }

        public string FailMsg { get; set; }
        public Ufida.T.EAP.Domains.DTO Dto { get; set; }
    }
}
