// Stand-in for the message center's voucher message rules (IVoucherMessageRule): the rules that users send by hand are
// kept in memory by their ID, and a rule's send hands one message a channel to the message center (the message view
// engine, which would fill a template from the voucher, is not rebuilt: the body is the send's parameters). No automatic
// rule is set up here, so a voucher's check finds nothing to send, and the third parties that vouchers are pushed to
// can't be reached.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SM.MessageCenter.Interface
{
    public class VoucherMessageRule : IVoucherMessageRule
    {
        private readonly Dictionary<string, Ufida.T.AA.DTO.VoucherMessageRuleDTO> rules = new Dictionary<string, Ufida.T.AA.DTO.VoucherMessageRuleDTO>();

        public void SendMessage(string p0, Ufida.T.SM.MessageCenter.DTO.SendState submit, Ufida.T.MP.DTO.ManufactureReportDTO manufactureReportDTO)
        {
            throw new NotImplementedException();
        }

        public void SendMessage(string p0, Ufida.T.SM.MessageCenter.DTO.SendState complete, string voucherID)
        {
            throw new NotImplementedException();
        }

        /// <summary>The mails and messages that the voucher's rules would send: none, as no rule is set up.</summary>
        public void CheckBeforeSendMessage(string p0, object aliName, object code, out string mailSMSs)
        {
            mailSMSs = string.Empty;
        }

        public void SendMessage(string vchCode_ManufactureReport, Ufida.T.SM.MessageCenter.DTO.SendState unSubmit, string p2, string inMailSMSs)
        {
            throw new NotImplementedException();
        }

        /// <summary>Pushes the voucher to the third parties: none can be reached here.</summary>
        public void SendMessageToThirdAsync(string p0, object delete, object saleInvoiceDTO)
        {
        }

        public void SendMessage(string p0, Ufida.T.SM.MessageCenter.DTO.SendState create, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>Keeps the rule, giving it an ID where it has none.</summary>
        public void Create(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO)
        {
            if (string.IsNullOrEmpty(Convert.ToString(voucherMessageRuleDTO.ID)))
            {
                voucherMessageRuleDTO.ID = Guid.NewGuid().ToString();
            }
            lock (rules)
            {
                rules[Convert.ToString(voucherMessageRuleDTO.ID)] = voucherMessageRuleDTO;
            }
        }

        /// <summary>Replaces the kept rule of the DTO's ID; a rule that isn't kept is refused.</summary>
        public void UpdateForManualSendRule(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO)
        {
            string id = Convert.ToString(voucherMessageRuleDTO.ID);
            lock (rules)
            {
                if (!rules.ContainsKey(id))
                {
                    throw new InvalidOperationException("No message rule " + id + ".");
                }
                rules[id] = voucherMessageRuleDTO;
            }
        }

        /// <summary>Deletes the kept rule of the DTO's ID, then keeps the DTO.</summary>
        public void CreateBeforeDelete(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO)
        {
            lock (rules)
            {
                rules.Remove(Convert.ToString(voucherMessageRuleDTO.ID));
            }
            Create(voucherMessageRuleDTO);
        }

        /// <summary>The summary printing templates among the list: the print service here keeps none.</summary>
        public System.Collections.Generic.IList<string> GetSumPrintTptIdList(System.Collections.Generic.IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> tptList)
        {
            return new List<string>();
        }

        /// <summary>The other account sets whose users receive the message object's messages: no account set is linked to
        /// another here, so none.</summary>
        public System.Collections.Generic.Dictionary<string, string> GetAccReceiversByMsgObjId(object p0)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>Sends the kept rule's message for a voucher (the send's parameters, "VoucherID:..;SendTimeID:.."): by
        /// mail to its receivers' addresses, by SMS to their phones, as an internal message to their users.</summary>
        public void SendMessage(object p0, string formatStr)
        {
            Ufida.T.AA.DTO.VoucherMessageRuleDTO rule;
            lock (rules)
            {
                if (!rules.TryGetValue(Convert.ToString(p0), out rule))
                {
                    throw new InvalidOperationException("No message rule " + p0 + ".");
                }
            }
            var center = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.MessageCenter.Interface.IMessageCenterService>();
            var receivers = rule.MessageReceiversDTOs ?? new List<Ufida.T.SM.MessageCenter.DTO.MessageReceiversDTO>();
            var channels = new[]
            {
                Tuple.Create(rule.Mail, Ufida.T.EAP.Aop.MessageType.Mail, receivers.Select(r => r.Email)),
                Tuple.Create(rule.SMS, Ufida.T.EAP.Aop.MessageType.SMS, receivers.Select(r => r.Phone)),
                Tuple.Create(rule.InternalMessage, Ufida.T.EAP.Aop.MessageType.InternalMessage, receivers.Select(r => (string)Convert.ToString(r.IduserDTO)))
            };
            foreach (var channel in channels.Where(c => c.Item1))
            {
                var message = new Ufida.T.EAP.MessageCenter.Interface.UFMessage { Type = channel.Item2, Subject = rule.Name, Body = formatStr, SendedDateTime = DateTime.Now };
                foreach (string address in channel.Item3.Where(a => !string.IsNullOrEmpty(a)))
                {
                    message.To.Add(new Ufida.T.EAP.DataStruct.Context.MessageAddress(address));
                }
                if (message.To.Count > 0)
                {
                    center.SendMessage(message);
                }
            }
        }
    }
}
