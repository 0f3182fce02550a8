// Stand-in for Ufida.T.MP.DTO.PraVoucherBP, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class PraVoucherBP
    {
        public SourceTypeEnum sourceType { get; set; }

        public System.Collections.IList FindDetailList(string voucherOql, string where)
        {
            throw new NotImplementedException();
        }

        public void Create(PraVoucherDTO p0)
        {
            throw new NotImplementedException();
        }
    }
}
