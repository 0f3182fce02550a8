/*
 * Carries a template name and an attachment ID as a plain settable pair, with no checks on either.
 */
namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI
{
    public class AttachmentRequestItem
    {
        public string TemplateName { get; set; }
        public string AttachmentId { get; set; }
    }
}
