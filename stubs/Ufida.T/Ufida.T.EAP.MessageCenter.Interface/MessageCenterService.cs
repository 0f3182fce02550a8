// Stand-in for the platform's message center service. The SMS provider and mail servers can't be had: settings and the
// messages handed in are kept in memory, and a provider's account or a test message is never confirmed (reported failed).
using System;
using System.Collections.Generic;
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
        public bool EmailSendCheck(string sendServer, string senderAddress, string senderPassword, int port) { throw new NotImplementedException(); }
        public string GetEffectiveBusinessSMSCount(SMSettings set) { throw new NotImplementedException(); }
        public string GetSmsHistoryUrl(string channelName, int accType) { throw new NotImplementedException(); }
        public IList<MessageTemplate> GetMessageTemplateList() { throw new NotImplementedException(); }
        public void DeleteMessageTemplate(string p0) { throw new NotImplementedException(); }
        public IList<MessageTemplate> SearchTempletList(string p0) { throw new NotImplementedException(); }
        public MessageTemplate GetMessageTemplate(string itemId) { throw new NotImplementedException(); }
        public void UpdateMessageTemplate(MessageTemplate messageTemplate) { throw new NotImplementedException(); }
        public void AddMessageTemplate(MessageTemplate messageTemplate) { throw new NotImplementedException(); }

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
