// Stand-in for the message center's voucher message rules (IVoucherMessageRule): no message rule is set up here, so a
// voucher's check finds nothing to send, and the third parties that vouchers are pushed to can't be reached.
using System;

namespace Ufida.T.SM.MessageCenter.Interface
{
    public class VoucherMessageRule : IVoucherMessageRule
    {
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

        public void Create(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO)
        {
            throw new NotImplementedException();
        }

        public void UpdateForManualSendRule(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO)
        {
            throw new NotImplementedException();
        }

        public void CreateBeforeDelete(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<string> GetSumPrintTptIdList(System.Collections.Generic.IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> tptList)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, string> GetAccReceiversByMsgObjId(object p0)
        {
            throw new NotImplementedException();
        }

        public void SendMessage(object p0, string formatStr)
        {
            throw new NotImplementedException();
        }
    }
}
