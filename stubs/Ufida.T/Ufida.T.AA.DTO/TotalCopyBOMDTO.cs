// Stand-in for Ufida.T.AA.DTO.TotalCopyBOMDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class TotalCopyBOMDTO
    {
        public dynamic ID { get; set; }
        public string OldVersion { get; set; }
        public string NewVersion { get; set; }

        public dynamic GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, string nDocTypeid)
        {
            throw new NotImplementedException();
        }
    }
}
