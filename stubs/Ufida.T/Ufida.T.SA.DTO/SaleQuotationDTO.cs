// Stand-in for Ufida.T.SA.DTO.SaleQuotationDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class SaleQuotationDTO : SADTO
    {
        public dynamic Status { get; set; }
        public List<SaleQuotationDetailDTO> SaleQuotationDetails { get; set; }

        public object CloneHead()
        {
            throw new NotImplementedException();
        }

        public decimal? ExchangeRate { get; set; }
        public dynamic BusinessType { get; set; }
        public dynamic Idcurrency { get; set; }
        public DateTime VoucherDate { get; set; }
        public dynamic Ts { get; set; }
        public string ExternalCode { get; set; }
        public dynamic IdmarketingOrgan { get; set; }
        public dynamic DeliveryMode { get; set; }
        public dynamic ReciveType { get; set; }
        public string Address { get; set; }
        public string LinkMan { get; set; }
        public string ContactPhone { get; set; }
        public dynamic CustomerPhone { get; set; }
        public dynamic ExpiryDate { get; set; }
        public CurrencyDTO Currency { get; set; }
        public object Iddepartment { get; set; }
        public dynamic Department { get; set; }
        public object Idproject { get; set; }
        public dynamic Project { get; set; }
        public decimal? OrigAmount { get; set; }
        public dynamic Memo { get; set; }
        public decimal? DiscountRate { get; set; }
        public bool IsModifiedCode { get; set; }
        public System.Data.DataTable MakerId { get; set; }
        public dynamic Maker { get; set; }
        public dynamic MadeDate { get; set; }
        public DateTime CreatedTime { get; set; }
        public dynamic VoucherState { get; set; }
        public dynamic DynamicPropertyKeys { get; set; }

        /// <summary>The voucher's lines.</summary>
        public List<SaleQuotationDetailDTO> GetDetails()
        {
            return SaleQuotationDetails;
        }

        public decimal? OrigTaxAmount { get; set; }
        public dynamic CustomerMemo { get; set; }
    }
}
