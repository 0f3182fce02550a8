// Stand-in for Ufida.T.EAP.Aop.EmailSettings, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class EmailSettings
    {
        public string StmpAddress { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderPassword { get; set; }
        public int SmtpPort { get; set; }
        public bool SendEmailTosForOneorMore { get; set; }
        public bool EnableSsl { get; set; }
        public string ReceiverEmailAddress { get; set; }
        public string ReceiverPassword { get; set; }
        public string Name { get; set; }
        public string Pop3Address { get; set; }
    }
}
