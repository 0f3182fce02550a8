/*
 * Holds the template name and attachment id for one attachment request.
 */
namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    public class AttachmentRequestItem
    {
        public string TemplateName { get; set; }
        public string AttachmentId { get; set; }
    }
}
