// Stand-in for Ufida.T.MP.DTO.TimeAqKeys, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class TimeAqKeys
    {
        public static dynamic idVoucherDTO { get; set; }
        public static dynamic idUser { get; set; }
        public static dynamic voucherTypeCode { get; set; }
    }
}
