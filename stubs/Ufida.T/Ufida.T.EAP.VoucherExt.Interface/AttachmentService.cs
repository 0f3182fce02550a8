// Stand-in for the voucher attachments' service (IAttachmentService), which no part holds: whether the product is
// published on the cloud follows its deployment (the appSettings DeploymentType); the attachments and their files are kept in
// the table EAP_Attachment (db/schema.sql), listed with the pages' own conditions.
using System;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.DataStruct.Context.TPDeployment;
using Ufida.T.EAP.VoucherExt.DTO;

namespace Ufida.T.EAP.VoucherExt.Interface
{
    public class AttachmentService : IAttachmentService
    {
        /// <summary>Open streams over attachments' files: the attachment, its content, whether it is written.</summary>
        private readonly System.Collections.Generic.Dictionary<Guid, Tuple<string, System.IO.MemoryStream, bool>> streams = new System.Collections.Generic.Dictionary<Guid, Tuple<string, System.IO.MemoryStream, bool>>();

        private Tuple<string, System.IO.MemoryStream, bool> Stream(object streamID)
        {
            lock (streams)
            {
                return streams[(Guid)streamID];
            }
        }

        private static int Execute(string sql, object parameters)
        {
            using (var connection = new Npgsql.NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString))
            using (var command = new Npgsql.NpgsqlCommand(sql, connection))
            {
                connection.Open();
                foreach (var property in parameters.GetType().GetProperties())
                {
                    command.Parameters.AddWithValue(property.Name, property.GetValue(parameters) ?? DBNull.Value);
                }
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The attachments (without their files) that the condition selects, oldest first.</summary>
        private static System.Collections.Generic.List<AttachmentInfo> Query(string condition, object parameters)
        {
            var values = new System.Collections.Generic.Dictionary<string, object>();
            foreach (var property in parameters == null ? new System.Reflection.PropertyInfo[0] : parameters.GetType().GetProperties())
            {
                values[property.Name] = property.GetValue(parameters);
            }
            var table = new Ufida.T.EAP.Dal.DBSession(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString).findTable(
                "SELECT ID, TemplateName, DTOProp, AssociateID, DetailID, SourceType, Creater, CreateTime, FileName, FileType, FileSize, ViewCount, DownloadCount, UploadPath FROM EAP_Attachment WHERE "
                + condition + " ORDER BY CreateTime, ID", values);
            var list = new System.Collections.Generic.List<AttachmentInfo>();
            foreach (System.Data.DataRow row in table.DataTable.Rows)
            {
                list.Add(new AttachmentInfo
                {
                    ID = row["id"] as string, TemplateName = row["templatename"] as string, DTOProp = row["dtoprop"] as string, AssociateID = row["associateid"] as string,
                    DetailID = row["detailid"] as string, SourceType = row["sourcetype"] as string, Creater = row["creater"] as string,
                    CreateTime = row["createtime"] is DBNull ? DateTime.MinValue : (DateTime)row["createtime"], FileName = row["filename"] as string, FileType = row["filetype"] as string,
                    FileSize = row["filesize"] is DBNull ? 0 : Convert.ToInt64(row["filesize"]), ViewCount = Convert.ToInt32(row["viewcount"]), DownloadCount = Convert.ToInt32(row["downloadcount"]),
                    UploadPath = row["uploadpath"] as string
                });
            }
            return list;
        }

        private static System.Collections.Generic.IList<AttachmentInfo> Page(System.Collections.Generic.List<AttachmentInfo> all, int pageIndex, int pageSize, out int totalCount, out int totalPageCount)
        {
            totalCount = all.Count;
            totalPageCount = pageSize <= 0 ? 1 : System.Math.Max(1, (totalCount + pageSize - 1) / pageSize);
            int index = System.Math.Max(0, System.Math.Min(pageIndex, totalPageCount - 1));
            return pageSize <= 0 ? all : all.GetRange(System.Math.Min(all.Count, index * pageSize), System.Math.Min(pageSize, System.Math.Max(0, all.Count - index * pageSize)));
        }

        /// <summary>Copies the attachment, with its file, to the line.</summary>
        private void CopyTo(AttachmentInfo att, string detailId)
        {
            byte[] content = GetAttachmentFileContent(att.ID);
            att.DetailID = detailId;
            UploadAttachment(att);
            Execute("UPDATE EAP_Attachment SET FileContent = @content WHERE ID = @id", new { content = content, id = (string)att.ID });
        }

        /// <summary>Whether the product runs on the cloud: any deployment but the customer's own server or a single machine.</summary>
        public bool IsPublishCloud()
        {
            DeploymentType deployment = ServerConstants.GetDeploymentType();
            return deployment != DeploymentType.Standard && deployment != DeploymentType.SingleMachine;
        }

        /// <summary>The number of attachments of the voucher (its ID the associate) kept under the voucher scheme (the template).</summary>
        public int GetVchAttCount(string p0, string iD)
        {
            return Query("TemplateName = @template AND AssociateID = @associate", new { template = p0, associate = iD }).Count;
        }

        public void OuterAttachmentCollaborate(string p0, string p1, string voucherID, System.Collections.Generic.List<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> attachmentInfos)
        {
            throw new NotImplementedException();
        }

        public int DeleteAttachment(object delIdList)
        {
            // One ID, or a list of them.
            var ids = delIdList as System.Collections.Generic.IEnumerable<string> ?? new[] { Convert.ToString(delIdList) };
            return Execute("DELETE FROM EAP_Attachment WHERE ID = ANY(@ids)", new { ids = System.Linq.Enumerable.ToArray(ids) });
        }

        public bool IsNewAddOrDel(string hfNewCellIdValue)
        {
            // Whether the (new) line already holds attachments of its own.
            return !string.IsNullOrEmpty(hfNewCellIdValue) && Query("DetailID = @detail", new { detail = hfNewCellIdValue }).Count > 0;
        }

        public void Copy(string hfDetailIdValue, string hfNewCellIdValue, System.Collections.Generic.List<string> delIdList)
        {
            foreach (var att in Query("DetailID = @detail", new { detail = hfDetailIdValue }))
            {
                if (!delIdList.Contains(Convert.ToString(att.ID)))
                {
                    CopyTo(att, hfNewCellIdValue);
                }
            }
        }

        public int UpdateAttStatus(System.Collections.Generic.List<string> delIdList)
        {
            return DeleteAttachment(delIdList);
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetAttachmentListByAssociateID(string value)
        {
            return Query("AssociateID = @associate", new { associate = value });
        }

        /// <summary>Moves the attachments of one associate (a page's draft) to another (the record it became).</summary>
        public void UpdateAssociateID(string oldAssociateID, string newAssociateID)
        {
            Execute("UPDATE EAP_Attachment SET AssociateID = @newId WHERE AssociateID = @oldId", new { newId = newAssociateID, oldId = oldAssociateID });
        }

        public Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo GetAttachment(string id)
        {
            var list = Query("ID = @id", new { id = id });
            return list.Count == 0 ? null : list[0];
        }

        public object CreateFileContentStream(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo att, bool p1)
        {
            // A stream over the attachment's file: to write (p1), kept when it is closed, or to read.
            var stream = new System.IO.MemoryStream();
            if (!p1)
            {
                byte[] content = GetAttachmentFileContent(att.ID);
                stream.Write(content, 0, content.Length);
                stream.Position = 0;
            }
            Guid id = Guid.NewGuid();
            lock (streams)
            {
                streams[id] = Tuple.Create(Convert.ToString(att.ID), stream, p1);
            }
            return id;
        }

        public int ReadFileContent(object streamID, byte[] buffer, int p2, int bufferLength)
        {
            return Stream(streamID).Item2.Read(buffer, p2, bufferLength);
        }

        public void UpdateDownloadCount(object p0)
        {
            Execute("UPDATE EAP_Attachment SET DownloadCount = DownloadCount + 1 WHERE ID = @id", new { id = Convert.ToString(p0) });
        }

        public void CloseFileContentStream(object streamID)
        {
            var stream = Stream(streamID);
            lock (streams)
            {
                streams.Remove((Guid)streamID);
            }
            if (stream.Item3)
            {
                Execute("UPDATE EAP_Attachment SET FileContent = @content WHERE ID = @id", new { content = stream.Item2.ToArray(), id = stream.Item1 });
            }
        }

        public void UpdateViewCount(object p0)
        {
            Execute("UPDATE EAP_Attachment SET ViewCount = ViewCount + 1 WHERE ID = @id", new { id = Convert.ToString(p0) });
        }

        public byte[] GetAttachmentFileContent(object p0)
        {
            var table = new Ufida.T.EAP.Dal.DBSession(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString).findTable(
                "SELECT FileContent FROM EAP_Attachment WHERE ID = @id", new System.Collections.Generic.Dictionary<string, object> { { "id", Convert.ToString(p0) } });
            return table.Count == 0 || table["FileContent"] is DBNull ? new byte[0] : (byte[])table["FileContent"];
        }

        public void UploadAttachment(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo att)
        {
            att.ID = Guid.NewGuid().ToString();
            Execute("INSERT INTO EAP_Attachment (ID, TemplateName, DTOProp, AssociateID, DetailID, SourceType, Creater, CreateTime, FileName, FileType, FileSize, ViewCount, DownloadCount, UploadPath) "
                + "VALUES (@id, @template, @prop, @associate, @detail, @source, @creater, @time, @name, @type, @size, @views, @downloads, @path)",
                new
                {
                    id = (string)att.ID, template = att.TemplateName, prop = att.DTOProp, associate = att.AssociateID, detail = att.DetailID, source = att.SourceType ?? string.Empty,
                    creater = att.Creater, time = att.CreateTime, name = att.FileName, type = att.FileType, size = att.FileSize, views = att.ViewCount, downloads = att.DownloadCount, path = att.UploadPath
                });
        }

        public void WriteFileContent(object streamID, byte[] buffer, int p2, int size)
        {
            Stream(streamID).Item2.Write(buffer, p2, size);
        }

        public bool IsAllowLocalUploadAttFromOption()
        {
            // The files are kept by this server (there is no cloud file store here), so uploading them to it is allowed.
            return true;
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetDetailAttList(string detailId, int pageIndex, int pageSize, out int totalCount, out int totalPageCount)
        {
            return Page(Query("DetailID = @detail", new { detail = detailId }), pageIndex, pageSize, out totalCount, out totalPageCount);
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo> GetAttachmentList(string conditionstr, int pageIndex, int pageSize, out int totalCount, out int totalPageCount)
        {
            // The page's own condition, as it gives it.
            return Page(Query(string.IsNullOrWhiteSpace(conditionstr) ? "1=1" : conditionstr, null), pageIndex, pageSize, out totalCount, out totalPageCount);
        }

        public void Copy(string detailId, string newCellId)
        {
            foreach (var att in Query("DetailID = @detail", new { detail = detailId }))
            {
                CopyTo(att, newCellId);
            }
        }

        public void NewAddAtt(Ufida.T.EAP.VoucherExt.DTO.AttachmentInfo attachment, string p1)
        {
            // A new line's attachment: the line is the attachment's DetailID; p1 is the line that it was copied from.
            UploadAttachment(attachment);
        }
    }
}
