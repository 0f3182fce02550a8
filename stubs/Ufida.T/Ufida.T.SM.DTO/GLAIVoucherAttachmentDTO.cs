// Stand-in for Ufida.T.SM.DTO.GLAIVoucherAttachmentDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.DTO
{
    public class GLAIVoucherAttachmentDTO
    {
        public string ErrorMessage { get; set; }
        public dynamic IdAttachmentInfo { get; set; }
        public string UserId { get; set; }
    }
}
