// Stand-in for Ufida.T.SM.DTO.VoucherSetting.GetInCodePrefixNamesParaDTO (which vouchers' code prefixes use a field), which no part holds: written from its callers (one class; its callers all import this namespace).
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.DTO.VoucherSetting
{
    public class GetInCodePrefixNamesParaDTO
    {
        public List<string> VoucherNames { get; set; }
        public string FieldName { get; set; }
    }
}
