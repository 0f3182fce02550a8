/*
 * Carries the details returned for one attachment: creator, creation time, file name, type, size,
 * id and template name, all held as strings.
 */
namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    public class AttachmentResponseItem
    {
        public string Creater { get; set; }
        public string CreateTime { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public string ID { get; set; }
        public string TemplateName { get; set; }
        public string FileSize { get; set; }
    }
}
