// Stand-in for Lanmeria.T.SM.SESMail.SESService, which no part holds: written from its callers.
using System;

namespace Lanmeria.T.SM.SESMail
{
    public class SESService
    {
        public void Send(string subject, string body, string emailTo)
        {
            throw new NotImplementedException();
        }
    }
}
