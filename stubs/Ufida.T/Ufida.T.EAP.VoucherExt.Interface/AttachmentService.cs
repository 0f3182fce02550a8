// Stand-in for the voucher attachments' service (IAttachmentService), which no part holds: whether the product is
// published on the cloud follows its deployment (the appSettings DeploymentType); the attachment store itself is not rebuilt.
using System;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.DataStruct.Context.TPDeployment;
using Ufida.T.EAP.VoucherExt.DTO;

namespace Ufida.T.EAP.VoucherExt.Interface
{
    public class AttachmentService : IAttachmentService
    {
        /// <summary>Whether the product runs on the cloud: any deployment but the customer's own server or a single machine.</summary>
        public bool IsPublishCloud()
        {
            DeploymentType deployment = ServerConstants.GetDeploymentType();
            return deployment != DeploymentType.Standard && deployment != DeploymentType.SingleMachine;
        }

        public int GetVchAttCount(string p0, string iD)
        {
            throw new NotImplementedException();
        }

        public void OuterAttachmentCollaborate(string p0, string p1, string voucherID, System.Collections.Generic.List<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> attachmentInfos)
        {
            throw new NotImplementedException();
        }

        public int DeleteAttachment(object delIdList)
        {
            throw new NotImplementedException();
        }

        public bool IsNewAddOrDel(string hfNewCellIdValue)
        {
            throw new NotImplementedException();
        }

        public void Copy(string hfDetailIdValue, string hfNewCellIdValue, System.Collections.Generic.List<string> delIdList)
        {
            throw new NotImplementedException();
        }

        public int UpdateAttStatus(System.Collections.Generic.List<string> delIdList)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetAttachmentListByAssociateID(string value)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo GetAttachment(string id)
        {
            throw new NotImplementedException();
        }

        public object CreateFileContentStream(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo att, bool p1)
        {
            throw new NotImplementedException();
        }

        public int ReadFileContent(object streamID, byte[] buffer, int p2, int bufferLength)
        {
            throw new NotImplementedException();
        }

        public void UpdateDownloadCount(object p0)
        {
            throw new NotImplementedException();
        }

        public void CloseFileContentStream(object streamID)
        {
            throw new NotImplementedException();
        }

        public void UpdateViewCount(object p0)
        {
            throw new NotImplementedException();
        }

        public byte[] GetAttachmentFileContent(object p0)
        {
            throw new NotImplementedException();
        }

        public void UploadAttachment(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo att)
        {
            throw new NotImplementedException();
        }

        public void WriteFileContent(object streamID, byte[] buffer, int p2, int size)
        {
            throw new NotImplementedException();
        }

        public bool IsAllowLocalUploadAttFromOption()
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetDetailAttList(string detailId, int pageIndex, int pageSize, out int totalCount, out int totalPageCount)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetAttachmentList(string conditionstr, int pageIndex, int pageSize, out int totalCount, out int totalPageCount)
        {
            throw new NotImplementedException();
        }

        public void Copy(string detailId, string newCellId)
        {
            throw new NotImplementedException();
        }

        public void NewAddAtt(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo attachment, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
