// Stand-in for Ufida.T.EAP.DataStruct.Context.IGLAIVoucherService, which no part holds: written from its callers.
using System;

using Ufida.T.EAP.VoucherExt.DTO;

namespace Ufida.T.EAP.DataStruct.Context
{
    public interface IGLAIVoucherService
    {
        void ScanInvoice(AttachmentInfo att, Ufida.T.SM.DTO.GLAIVoucherAttachmentDTO gLAIVoucherAttachmentDTO, bool p2);

        int GetUsedCount(bool p0);
    }
}
