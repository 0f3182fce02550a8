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

        int DeleteAttachment(object delIdList);

        bool IsNewAddOrDel(string hfNewCellIdValue);

        void Copy(string hfDetailIdValue, string hfNewCellIdValue, System.Collections.Generic.List<string> delIdList);

        int UpdateAttStatus(System.Collections.Generic.List<string> delIdList);

        System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetAttachmentListByAssociateID(string value);

        Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo GetAttachment(string id);

        object CreateFileContentStream(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo att, bool p1);

        int ReadFileContent(object streamID, byte[] buffer, int p2, int bufferLength);

        void UpdateDownloadCount(object p0);

        void CloseFileContentStream(object streamID);

        void UpdateViewCount(object p0);

        byte[] GetAttachmentFileContent(object p0);

        void UploadAttachment(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo att);

        void WriteFileContent(object streamID, byte[] buffer, int p2, int size);

        bool IsAllowLocalUploadAttFromOption();

        System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetDetailAttList(string detailId, int pageIndex, int pageSize, out int totalCount, out int totalPageCount);

        System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetAttachmentList(string conditionstr, int pageIndex, int pageSize, out int totalCount, out int totalPageCount);

        void Copy(string detailId, string newCellId);

        void NewAddAtt(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo attachment, string p1);

        void UpdateAssociateID(string oldAssociateID, string newAssociateID);
    }
}
