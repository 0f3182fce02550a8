// Stand-in for Ufida.T.AA.DTO.VoucherMessageRuleDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
{
    public class VoucherMessageRuleDTO
    {
        public dynamic ID { get; set; }
        public SMSTemplateDTO SMSTemplateDTO { get; set; }
        public object SearchPlan { get; set; }
        public object SearchWhere { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public dynamic SendTime { get; set; }
        public bool IsVisiable { get; set; }
        public IList<Ufida.T.SM.MessageCenter.DTO.MessageReceiversDTO> MessageReceiversDTOs { get; set; } = new List<Ufida.T.SM.MessageCenter.DTO.MessageReceiversDTO>();
        public bool GZQ { get; set; }
        public dynamic GzqSendContent { get; set; }
        public dynamic IdmessageObject { get; set; }
        public string AssociateReceiver { get; set; }
        public bool Mail { get; set; }
        public List<VoucherMessageSendTimeDTO> VoucherMessageSendTimeDTOs { get; set; }
        public Ufida.T.EAP.Domains.EnumItem MessageType { get; set; }
        public string Template { get; set; }
        public Ufida.T.EAP.Domains.EnumItem Category { get; set; }
        public dynamic Iduser { get; set; }
        public bool SMS { get; set; }
        public bool InternalMessage { get; set; }
        public Ufida.T.EAP.Domains.EnumItem Priority { get; set; }
        public SMSTemplateDTO MessageContent { get; set; }

        public void SetFieldValue(string p0, SMSTemplateDTO messageContent)
        {
            throw new NotImplementedException();
        }
    }
}
