// Stand-in for Ufida.T.MP.DTO.ConvertVoucherFromBarCode, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ConvertVoucherFromBarCode
    {
        public string IdBusinessType { get; set; }
        public string BarCode { get; set; }
        public string ToVoucherType { get; set; }
    }
}
