/*
 * Holds the details of one attachment result: creator, creation time, file name and type, ID,
 * template name, scan result name and an error message. Every value, the time included, is a plain
 * string with no validation.
 */
namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI
{
    public class AttachmentResponseItem
    {
        public string Creater
        {
            get;
            set;
        }
        public string CreateTime
        {
            get;
            set;
        }
        public string FileName
        {
            get;
            set;
        }
        public string FileType
        {
            get;
            set;
        }
        public string ID
        {
            get;
            set;
        }
        public string TemplateName
        {
            get;
            set;
        }
        public string ScanResultName
        {
            get;
            set;
        }
        public string ErrorMessage
        {
            get;
            set;
        }
    }
}
