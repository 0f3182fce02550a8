// Stand-in for Ufida.T.MB.DTO.MBContexDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MB.DTO
{
    public class MBContexDTO
    {
        public Ufida.T.EAP.Domains.DTO VoucherDto { get; set; }
        public bool IsAuth { get; set; }
        public bool IsEdit { get; set; }
        public bool IsDelete { get; set; }
        public bool IsToOrder { get; set; }
        public bool AttachmentEdit { get; set; }
        public bool AttachmentRead { get; set; }
        public bool IsTip { get; set; }
        public bool IsCopy { get; set; }

        public Dictionary<string, object> GetDictory()
        {
            throw new NotImplementedException();
        }
    }
}
