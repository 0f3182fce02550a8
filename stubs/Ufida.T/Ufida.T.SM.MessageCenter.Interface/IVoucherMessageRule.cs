// Stand-in for Ufida.T.SM.MessageCenter.Interface.IVoucherMessageRule, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.MessageCenter.Interface
{
    public interface IVoucherMessageRule
    {
        void SendMessage(string p0, Ufida.T.SM.MessageCenter.DTO.SendState submit, Ufida.T.MP.DTO.ManufactureReportDTO manufactureReportDTO);

        void SendMessage(string p0, Ufida.T.SM.MessageCenter.DTO.SendState complete, string voucherID);

        void CheckBeforeSendMessage(string p0, object aliName, object code, out string mailSMSs);

        void SendMessage(string vchCode_ManufactureReport, Ufida.T.SM.MessageCenter.DTO.SendState unSubmit, string p2, string inMailSMSs);

        void SendMessageToThirdAsync(string p0, object delete, object saleInvoiceDTO);

        void SendMessage(string p0, Ufida.T.SM.MessageCenter.DTO.SendState create, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Create(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO);

        void UpdateForManualSendRule(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO);

        void CreateBeforeDelete(Ufida.T.AA.DTO.VoucherMessageRuleDTO voucherMessageRuleDTO);

        System.Collections.Generic.IList<string> GetSumPrintTptIdList(System.Collections.Generic.IList<Ufida.T.EAP.Print.DTO.PrintTemplateDTO> tptList);

        System.Collections.Generic.Dictionary<string, string> GetAccReceiversByMsgObjId(object p0);

        void SendMessage(object p0, string formatStr);
    }
}
