// Stand-in for Ufida.T.AA.DTO.SubstituteDTO, which no part holds: a substitute of the substitutes' archive (AA_Substitute,
// the table that the given SQL reads it from), with the fields that its callers' conditions name.
using System;

namespace Ufida.T.AA.DTO
{
    public class SubstituteDTO : Ufida.T.EAP.Domains.DTO
    {
        public Ufida.T.EAP.Domains.EnumItem VoucherState { get; set; }
        public bool IsDefault { get; set; }
    }
}
