// Stand-in for Lanmeria.T.SM.SESMail.SESService, the platform's mail sender: hands on to System.Net.Mail, with the mail
// server and sender that Web.config's system.net/mailSettings name (none is set up here, so a send fails with the reason).
using System;
using System.Net.Mail;

namespace Lanmeria.T.SM.SESMail
{
    public class SESService
    {
        /// <summary>Sends the HTML mail to the address.</summary>
        public void Send(string subject, string body, string emailTo)
        {
            using (var message = new MailMessage { Subject = subject, Body = body, IsBodyHtml = true })
            using (var client = new SmtpClient())
            {
                message.To.Add(emailTo);
                client.Send(message);
            }
        }
    }
}
