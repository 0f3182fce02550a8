// Stand-in for Ufida.T.UA.MP.SendVoucherMessage, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP
{
    public class SendVoucherMessage
    {
        public SendVoucherMessage()
        {
        }

        public SendVoucherMessage(Ufida.T.EAP.Domains.DTO key, string value, Ufida.T.SM.MessageCenter.DTO.SendState generate, string empty)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
