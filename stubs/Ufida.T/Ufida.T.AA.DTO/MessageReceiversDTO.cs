// Stand-in for Ufida.T.AA.DTO.MessageReceiversDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class MessageReceiversDTO
    {
        public string Email { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic PersonDTO { get; set; }
        public dynamic UserDTO { get; set; }
        public dynamic MemberDTO { get; set; }
        public string Phone { get; set; }
        public dynamic IdpersonDTO { get; set; }
        public dynamic PersonCode { get; set; }
        public dynamic PersonName { get; set; }
        public dynamic Department { get; set; }
        public dynamic IduserDTO { get; set; }
        public dynamic UserAccount { get; set; }
        public dynamic UserName { get; set; }
        public dynamic IdmessageRule { get; set; }
        public dynamic MessageType { get; set; }
        public dynamic IdMember { get; set; }
    }
}
