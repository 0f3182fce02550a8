// Stand-in for Ufida.T.BAP.Base.MessageCenter.Attachment, a message's attached file, which no part holds: written from
// its callers. It holds the file by its path, or its content where the file is not on the disk.

namespace Ufida.T.BAP.Base.MessageCenter
{
    public class Attachment
    {
        public Attachment()
        {
        }

        /// <summary>The attachment of the file at the path.</summary>
        public Attachment(string uploadPath)
        {
            UploadPath = uploadPath;
        }

        public string Name { get; set; }
        public string UploadPath { get; set; }
        public byte[] Content { get; set; }
        public string ContentType { get; set; }
    }
}
