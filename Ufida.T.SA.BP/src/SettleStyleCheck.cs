/*
 * Validates the settlement-style lines of imported sale deliveries, order subscriptions and
 * invoice settlements. The private Check numbers the lines in order by setting each Code to a
 * four-digit zero-based index. It stops at the first failure: a line whose SettleStyle is empty
 * while OLD_SettleStyle is set, or a settle style that SCMCheckPub reports as disabled. CheckBank
 * adds that single error, if there is one, to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Dal;
using System.Data;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
    public class SettleStyleCheck : IImportCheck
    {
        #region IImportCheck 成员
        private Ufida.T.EAP.ErrorInfo.BusinessException Check(IEnumerable details)
        {
            // A null collection counts as having no lines and adds no error.
            if (details == null) return null;

            int n = 0;
            foreach (Ufida.T.EAP.Domains.DTO det in details)
            {
                SettleStyleDTO settleStyleDTO = det.GetFieldValue("SettleStyle") as SettleStyleDTO;
                // Code is overwritten here as a side effect. For example, the third line becomes
                // "0002", and n then becomes 3, the one-based row number shown in the
                // missing-style message.
                det.Code = n.ToString("0000");
                n++;
                if (settleStyleDTO == null && det.GetFieldValue("OLD_SettleStyle") != null)
                {
                    return new Ufida.T.EAP.ErrorInfo.BusinessException("SCM_UA9900004")
                    {
                        Variables = new List<string>() { n.ToString(), "结算方式" }
                    };
                }
                // The disabled check receives the zero-based Code, not n. Lines after the first
                // failure are neither checked nor renumbered.
                BusinessException disabledException = SCMCheckPub.CheckDisable(settleStyleDTO, "结算方式", det.Code);
                if (disabledException != null) return disabledException;
            }
            return null;
        }
        private void CheckBank(Ufida.T.EAP.Domains.DTO head, IEnumerable details, IList<Exception> errList)
        {
            Exception error = Check(details);
            if (error != null)
                errList.Add(error);
        }

        public void Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            // 销货单
            if (dto is SaleDeliveryDTO)
            {
                CheckBank(dto, ((SaleDeliveryDTO)dto).SaleDeliverySettlements, errList);
            }
            // 销售订单
            if (dto is SaleOrderDTO)
            {
                CheckBank(dto, ((SaleOrderDTO)dto).Subscriptions, errList);
            }
            // 销售发票
            if (dto is SaleInvoiceDTO)
            {
                CheckBank(dto, ((SaleInvoiceDTO)dto).SaleInvoiceSettlements, errList);
            }

        }
        #endregion
    }
}
