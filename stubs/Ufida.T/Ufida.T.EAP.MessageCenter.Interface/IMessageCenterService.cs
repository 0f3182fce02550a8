// Stand-in for Ufida.T.EAP.MessageCenter.Interface.IMessageCenterService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.MessageCenter.Interface
{
    public interface IMessageCenterService
    {
        void SendMessage(UFMessage msg);

        bool CheckSettings(Ufida.T.EAP.Aop.MessageType email);

        object GetSettings(Type p0);

        int GetSmtpPortFromCfg();

        string TestSmsAcc(Ufida.T.EAP.Aop.SMSettings set);

        void SaveSettings(object set);

        void DeleteSettings(object set);

        bool EmailSendCheck(string sendServer, string senderAddress, string senderPassword, int port);

        string GetEffectiveBusinessSMSCount(Ufida.T.EAP.Aop.SMSettings set);

        string TestSendSms(Ufida.T.EAP.Aop.SMSettings set, UFMessage message);

        string GetSmsHistoryUrl(string channelName, int accType);

        System.Collections.Generic.IList<Ufida.T.EAP.Aop.MessageTemplate> GetMessageTemplateList();

        void DeleteMessageTemplate(string p0);

        System.Collections.Generic.IList<Ufida.T.EAP.Aop.MessageTemplate> SearchTempletList(string p0);

        Ufida.T.EAP.Aop.MessageTemplate GetMessageTemplate(string itemId);

        void UpdateMessageTemplate(Ufida.T.EAP.Aop.MessageTemplate messageTemplate);

        void AddMessageTemplate(Ufida.T.EAP.Aop.MessageTemplate messageTemplate);

        UFMessage FindById(string msgId);
    }
}
