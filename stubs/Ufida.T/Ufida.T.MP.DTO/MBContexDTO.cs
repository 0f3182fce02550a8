// Stand-in for Ufida.T.MP.DTO.MBContexDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class MBContexDTO
    {
        public ManufactureReportDTO VoucherDto { get; set; }
        public dynamic IsAuth { get; set; }
        public bool IsEdit { get; set; }
        public bool IsDelete { get; set; }
        public bool AttachmentRead { get; set; }
        public bool AttachmentEdit { get; set; }

        public Dictionary<string, object> GetDictory()
        {
            throw new NotImplementedException();
        }
    }
}
