// Stand-in for Ufida.T.MP.DTO.SelectVoucherInfoEntity, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class SelectVoucherInfoEntity
    {
        public string FromVoucherType { get; set; }
        public List<object> VoucherIds { get; set; }
        public string IdBusinessType { get; set; }
        public DateTime QMVoucherDate { get; set; }
        public bool isFirstSelectVoucher { get; set; }
        public string ToVoucherType { get; set; }
    }
}
