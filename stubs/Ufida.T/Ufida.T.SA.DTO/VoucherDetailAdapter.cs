// Stand-in for Ufida.T.SA.DTO.VoucherDetailAdapter, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class VoucherDetailAdapter
    {
        public VoucherDetailAdapter()
        {
        }

        public VoucherDetailAdapter(Ufida.T.EAP.Domains.DTO currdto)
        {
            throw new NotImplementedException();
        }

        public object IdsourceVoucherType { get; set; }
        public dynamic SourceVoucherDetailId { get; set; }
    }
}
