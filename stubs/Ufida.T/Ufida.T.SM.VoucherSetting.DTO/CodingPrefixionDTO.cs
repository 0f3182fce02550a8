// Stand-in for Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SM.VoucherSetting.DTO
{
    public class CodingPrefixionDTO
    {
        public DataTable ID { get; set; }
        public dynamic PrefixionLength { get; set; }
        public string Name { get; set; }

        public object Code { get; set; }
    }
}
