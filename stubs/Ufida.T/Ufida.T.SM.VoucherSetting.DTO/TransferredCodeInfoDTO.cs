// Stand-in for Ufida.T.SM.VoucherSetting.DTO.TransferredCodeInfoDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.VoucherSetting.DTO
{
    public class TransferredCodeInfoDTO
    {
        public object ID { get; set; }
        public object BaseArchiveName { get; set; }
        public object BaseArchiveCode { get; set; }
        public string TransferredCode { get; set; }
    }
}
