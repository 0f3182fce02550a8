// Stand-in for Ufida.T.EAP.Interface.DTO.GetInCodePrefixNamesParaDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface.DTO
{
    public class GetInCodePrefixNamesParaDTO
    {
        public List<string> VoucherNames { get; set; }
        public string FieldName { get; set; }
    }
}
