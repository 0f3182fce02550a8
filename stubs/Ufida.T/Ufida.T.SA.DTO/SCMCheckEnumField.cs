// Stand-in for Ufida.T.SA.DTO.SCMCheckEnumField, which no part holds: the check of a voucher's enumeration field,
// written from SACheckBase ("not required, but what is given must exist").
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckEnumField
    {
        private readonly SADTO dto;
        private readonly string field;

        public SCMCheckEnumField()
        {
        }

        public SCMCheckEnumField(SADTO dTO, string idVoucherType, string p2)
        {
            dto = dTO;
            field = p2;
        }

        /// <summary>Refuses an enumeration item that was given (OLD_{field}) and isn't one.</summary>
        public IEnumerable<System.Exception> CheckEnumFieldAll()
        {
            Exception refusal = SCMCheckPub.Empty(dto, field, false);
            return refusal == null ? new Exception[0] : new[] { refusal };
        }
    }
}
