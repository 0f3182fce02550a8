// Stand-in for Ufida.T.SM.MessageCenter.DTO.MessageReceiversDTO, a receiver of a message rule, which no part holds (in the namespace that both its pages import): written from its callers.
using System;

namespace Ufida.T.SM.MessageCenter.DTO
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
