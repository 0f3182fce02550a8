// Stand-in for Ufida.T.SA.DTO.SCMCheckMember, which no part holds: the check of a sales voucher's retail member field,
// written from 006's MemberCheck.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckMember
    {
        private readonly Ufida.T.EAP.Domains.DTO dto;
        private readonly string field;

        public SCMCheckMember()
        {
        }

        public SCMCheckMember(Ufida.T.EAP.Domains.DTO dTO, string idVoucherType, string p2)
        {
            dto = dTO;
            field = p2;
        }

        /// <summary>Refuses a member that was given (OLD_{field}) and that no member is (a voucher may have none).</summary>
        public List<dynamic> CheckMemberAll()
        {
            var refusals = new List<dynamic>();
            Exception refusal = SCMCheckPub.Empty(dto, field, false);
            if (refusal != null)
            {
                refusals.Add(refusal);
            }
            return refusals;
        }
    }
}
