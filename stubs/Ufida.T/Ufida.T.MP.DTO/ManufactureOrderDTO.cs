// Stand-in for Ufida.T.MP.DTO.ManufactureOrderDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.AA.DTO;

namespace Ufida.T.MP.DTO
{
    public class ManufactureOrderDTO : Ufida.T.EAP.Domains.DTO
    {
        public IList<ManufactureOrderDetailDTO> ManufactureOrderDetails { get; set; }
        public dynamic IdBusiType { get; set; }
        public BusiTypeDTO BusiType { get; set; }
        public bool IsReadOnly { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public string Code { get; set; }
        public DateTime VoucherDate { get; set; }
        public string ID { get; set; }
        public bool IsChanged { get; set; }
        public List<dynamic> DynamicPropertyKeys { get; set; }
        public dynamic FinishState { get; set; }
        public DateTime FinishDate { get; set; }
        public dynamic Ts { get; set; }
        public bool IsStartDispatching { get; set; }
        public dynamic VoucherState { get; set; }
        public string Auditor { get; set; }
        public object Department { get; set; }
        public dynamic PreStartDate { get; set; }
        public dynamic PreFinishDate { get; set; }
        public dynamic MarketingOrgan { get; set; }
        public dynamic IdmarketingOrgan { get; set; }
        public string Memo { get; set; }

        /// <summary>A copy of the order with no lines.</summary>
        public object CloneHead()
        {
            ManufactureOrderDTO head = (ManufactureOrderDTO)Clone();
            head.ManufactureOrderDetails = new System.Collections.Generic.List<ManufactureOrderDetailDTO>();
            return head;
        }

        public void RemoveDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
