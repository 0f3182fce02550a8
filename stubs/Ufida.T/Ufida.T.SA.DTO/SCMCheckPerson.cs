// Stand-in for Ufida.T.SA.DTO.SCMCheckPerson, which no part holds: the checks of a voucher's person field (the clerk),
// written from SACheckBase.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckPerson
    {
        private readonly SADTO dto;
        private readonly string field;

        public SCMCheckPerson()
        {
        }

        public SCMCheckPerson(SADTO dTO, string idVoucherType, string p2)
        {
            dto = dTO;
            field = p2;
        }

        /// <summary>Refuses a person whose code no person has (a voucher may have none).</summary>
        public System.Exception CheckIsnullOrEmpty()
        {
            return SCMCheckPub.Empty(dto, field, false);
        }

        /// <summary>Refuses a disabled person.</summary>
        public System.Exception CheckDisable()
        {
            return SCMCheckPub.Disabled(dto, field);
        }
    }
}
