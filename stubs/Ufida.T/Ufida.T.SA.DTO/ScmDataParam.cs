// Stand-in for Ufida.T.SA.DTO.ScmDataParam, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ScmDataParam
    {
        public string CalDirection { get; set; }
        public bool IsInvoice { get; set; }
        public bool isPriceInTax { get; set; }
        public decimal? ExchangeRate { get; set; }
        public string Module { get; set; }
        public string InvoiceType { get; set; }
    }
}
