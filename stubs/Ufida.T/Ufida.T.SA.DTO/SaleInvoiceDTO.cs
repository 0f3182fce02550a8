// Stand-in for Ufida.T.SA.DTO.SaleInvoiceDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class SaleInvoiceDTO : SADTO
    {
        public dynamic Status { get; set; }
        public List<SaleInvoiceDetailDTO> SaleInvoiceDetails { get; set; }

        /// <summary>The amount with tax in the invoice's currency (SA_SaleInvoice.origTaxAmount, which the mobile debt sums).</summary>
        public decimal? OrigTaxAmount { get; set; }

        public string Auditor { get; set; }
        public string AuditorId { get; set; }

        /// <summary>A copy of the invoice without its lines.</summary>
        public SaleInvoiceDTO CloneHead()
        {
            SaleInvoiceDTO head = (SaleInvoiceDTO)Clone();
            head.SaleInvoiceDetails = new List<SaleInvoiceDetailDTO>();
            return head;
        }

        public bool HasRecordCredit { get; set; }
        public dynamic Idcurrency { get; set; }
        public dynamic OrigSettleAmount { get; set; }
        public decimal? ExchangeRate { get; set; }
        public dynamic OrigPreReceiveAmount { get; set; }
        public dynamic OrigAllowances { get; set; }
        public dynamic Idclerk { get; set; }
        public List<Ufida.T.SA.DTO.SaleInvoicePreReceiveDTO> SaleInvoicePreReceives { get; set; }
        public PersonDTO Clerk { get; set; }
        public List<Ufida.T.SA.DTO.SaleInvoiceSettlementDTO> SaleInvoiceSettlements { get; set; } = new List<Ufida.T.SA.DTO.SaleInvoiceSettlementDTO>();
        public dynamic BusinessType { get; set; }
        public dynamic VoucherDate { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic Idwarehouse { get; set; }
        public dynamic ReciveType { get; set; }
        public dynamic Iddepartment { get; set; }
        public object IdsourceVoucherType { get; set; }
        public dynamic SettleCustomer { get; set; }
        public DateTime RecivingMaturity { get; set; }
        public dynamic IsCancel { get; set; }
        public Ufida.T.EAP.Domains.EnumItem InvoiceType { get; set; }
        public dynamic Currency { get; set; }
        public decimal? DiscountRate { get; set; }
        public dynamic IdsettleCustomer { get; set; }

        public string SaleInvoiceNo { get; set; }
        public dynamic VoucherState { get; set; }
    }
}
