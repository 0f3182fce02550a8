// Stand-in for Ufida.T.SA.DTO.CheckVoucherUpdatedParamEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class CheckVoucherUpdatedParamEntity
    {
        public string refVoucherCode { get; set; }
        public dynamic refVoucherId { get; set; }
        public string ts { get; set; }
    }
}
