// Stand-in for Ufida.T.AA.DR.DTO.MemberDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DR.DTO
{
    public class MemberDTO
    {
        public string ID { get; set; }
        public string Ts { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string CardCode { get; set; }

        /// <summary>The password that the member's password dialog checks or sets.</summary>
        public string Password { get; set; }
    }
}
