// Stand-in for Ufida.T.EAP.Interface.IVoucherMessageRule, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IVoucherMessageRule
    {
        void SendMessage(string p0, Ufida.T.MP.DTO.SendState submit, Ufida.T.MP.DTO.ManufactureReportDTO manufactureReportDTO);

        void CheckBeforeSendMessage(string p0, object aliName, object code, out string mailSMSs);

        void SendMessage(string vchCode_ManufactureReport, Ufida.T.MP.DTO.SendState unSubmit, string p2, string inMailSMSs);

        void SendMessageToThirdAsync(string p0, object delete, object saleInvoiceDTO);
    }
}
