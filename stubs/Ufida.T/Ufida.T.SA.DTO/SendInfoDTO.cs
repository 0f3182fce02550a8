// Stand-in for Ufida.T.SA.DTO.SendInfoDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SendInfoDTO
    {
        public string SendPerson { get; set; }
        public string SendMobilePhone { get; set; }
        public string CarInfo { get; set; }
    }
}
