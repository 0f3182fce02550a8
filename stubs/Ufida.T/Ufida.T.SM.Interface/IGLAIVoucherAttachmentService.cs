// Stand-in for Ufida.T.SM.Interface.IGLAIVoucherAttachmentService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.Interface
{
    public interface IGLAIVoucherAttachmentService
    {
        void DeleteAttachmentbyCurrentUser();

        Ufida.T.EAP.Data.UFTable GetAttachmentTableForView(int pageIndex, int pageSize, out int totalCount, out int totalPageCount);

        void Create(Ufida.T.SM.DTO.GLAIVoucherAttachmentDTO gLAIVoucherAttachmentDTO);
    }
}
