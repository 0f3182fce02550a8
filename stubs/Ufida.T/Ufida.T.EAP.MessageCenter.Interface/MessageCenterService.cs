// Stand-in for the platform's message center service. The SMS provider can't be had: settings and the messages and message
// templates handed in are kept in memory, and a provider's account or a test message is never confirmed (reported failed);
// a mail check tries the mail server that it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.MessageCenter.Interface
{
    public class MessageCenterService : IMessageCenterService
    {
        private readonly Dictionary<Type, object> settings = new Dictionary<Type, object>();
        private readonly List<UFMessage> messages = new List<UFMessage>();

        public object GetSettings(Type p0)
        {
            lock (settings)
            {
                object set;
                return settings.TryGetValue(p0, out set) ? set : null;
            }
        }

        public void SaveSettings(object set)
        {
            lock (settings)
            {
                settings[set.GetType()] = set;
            }
        }

        public void DeleteSettings(object set)
        {
            lock (settings)
            {
                settings.Remove(set.GetType());
            }
        }

        /// <summary>Whether the settings that the kind of message needs are saved.</summary>
        public bool CheckSettings(MessageType email)
        {
            Type type = email == MessageType.SMS ? typeof(SMSettings) : email == MessageType.Email || email == MessageType.Mail ? typeof(EmailSettings) : null;
            return type == null || GetSettings(type) != null;
        }

        public void SendMessage(UFMessage msg)
        {
            lock (messages)
            {
                if (string.IsNullOrEmpty(msg.ID))
                {
                    msg.ID = Guid.NewGuid().ToString();
                }
                messages.Add(msg);
            }
        }

        /// <summary>The provider can't be reached: the account is not confirmed ("-1").</summary>
        public string TestSmsAcc(SMSettings set)
        {
            return "-1";
        }

        /// <summary>The provider can't be reached: the test message is not sent ("1").</summary>
        public string TestSendSms(SMSettings set, UFMessage message)
        {
            return "1";
        }

        public int GetSmtpPortFromCfg() { throw new NotImplementedException(); }
        /// <summary>Tries the mail settings: sends the sender a test mail through the server with the sender's address and
        /// password. False where the server answers with a refusal; a server that can't be reached throws its reason.</summary>
        public bool EmailSendCheck(string sendServer, string senderAddress, string senderPassword, int port)
        {
            using (var message = new System.Net.Mail.MailMessage(senderAddress, senderAddress, "邮件设置测试", "邮件设置测试"))
            using (var client = new System.Net.Mail.SmtpClient(sendServer, port))
            {
                client.Credentials = new System.Net.NetworkCredential(senderAddress, senderPassword);
                client.Timeout = 10000;
                try
                {
                    client.Send(message);
                    return true;
                }
                catch (System.Net.Mail.SmtpException e) when (e.StatusCode != System.Net.Mail.SmtpStatusCode.GeneralFailure)
                {
                    return false;
                }
                catch (System.Net.Mail.SmtpException e) when (e.InnerException != null)
                {
                    throw new System.Net.Mail.SmtpException(e.Message + " " + e.InnerException.Message, e);
                }
            }
        }
        public string GetEffectiveBusinessSMSCount(SMSettings set) { throw new NotImplementedException(); }

        /// <summary>The provider can't be reached: it has no page of sent messages to point at.</summary>
        public string GetSmsHistoryUrl(string channelName, int accType)
        {
            return string.Empty;
        }

        /// <summary>The message templates, one row each, so that a search's condition selects among them as it would in a table.</summary>
        private readonly System.Data.DataTable templates = NewTemplateTable();

        private static System.Data.DataTable NewTemplateTable()
        {
            var table = new System.Data.DataTable();
            foreach (string column in new[] { "ID", "Name", "Title", "Content", "Category" })
            {
                table.Columns.Add(column);
            }
            return table;
        }

        private static MessageTemplate ToTemplate(System.Data.DataRow row)
        {
            return new MessageTemplate
            {
                ID = (string)row["ID"], Name = row["Name"] as string, Title = row["Title"] as string,
                Content = row["Content"] as string, Category = row["Category"] as string
            };
        }

        public IList<MessageTemplate> GetMessageTemplateList()
        {
            return SearchTempletList("1 = 1");
        }

        /// <summary>The templates that meet the condition (a table's filter: "Name = 'x'").</summary>
        public IList<MessageTemplate> SearchTempletList(string p0)
        {
            lock (templates)
            {
                return templates.Select(string.IsNullOrWhiteSpace(p0) ? null : p0, "Name").Select(ToTemplate).ToList();
            }
        }

        public MessageTemplate GetMessageTemplate(string itemId)
        {
            lock (templates)
            {
                System.Data.DataRow row = templates.Rows.Cast<System.Data.DataRow>().FirstOrDefault(r => (string)r["ID"] == itemId);
                return row == null ? null : ToTemplate(row);
            }
        }

        public void AddMessageTemplate(MessageTemplate messageTemplate)
        {
            lock (templates)
            {
                messageTemplate.ID = Guid.NewGuid().ToString();
                templates.Rows.Add(messageTemplate.ID, messageTemplate.Name, messageTemplate.Title, messageTemplate.Content, Convert.ToString(messageTemplate.Category));
            }
        }

        public void UpdateMessageTemplate(MessageTemplate messageTemplate)
        {
            lock (templates)
            {
                foreach (System.Data.DataRow row in templates.Rows)
                {
                    if ((string)row["ID"] == messageTemplate.ID)
                    {
                        row.ItemArray = new object[] { messageTemplate.ID, messageTemplate.Name, messageTemplate.Title, messageTemplate.Content, Convert.ToString(messageTemplate.Category) };
                    }
                }
            }
        }

        public void DeleteMessageTemplate(string p0)
        {
            lock (templates)
            {
                foreach (System.Data.DataRow row in templates.Select().Where(r => (string)r["ID"] == p0))
                {
                    templates.Rows.Remove(row);
                }
            }
        }

        /// <summary>The sent message of the id; null where none has it.</summary>
        public UFMessage FindById(string msgId)
        {
            lock (messages)
            {
                return messages.Find(m => m.ID == msgId);
            }
        }
    }
}
