// Stand-in for Ufida.T.EAP.VoucherExt.Interface.IAttachmentService, which no part holds: written from its callers.
using System;

using Ufida.T.EAP.VoucherExt.DTO;

namespace Ufida.T.EAP.VoucherExt.Interface
{
    public interface IAttachmentService
    {
        int GetVchAttCount(string p0, string iD);

        bool IsPublishCloud();

        void OuterAttachmentCollaborate(string p0, string p1, string voucherID, System.Collections.Generic.List<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> attachmentInfos);
    }
}
