// Stand-in for Ufida.T.ST.DTO.RDRecordDTO, which no part holds: written from its callers.

namespace Ufida.T.ST.DTO
{
    public class RDRecordDTO : Ufida.T.EAP.Domains.DTO
    {
        public dynamic SourceVoucherType { get; set; }
        public dynamic VoucherType { get; set; }
        public dynamic IdvoucherType { get; set; }
        public RDRecordDetailList RDRecordDetails { get; set; } = new RDRecordDetailList();
        public dynamic SettleCustomer { get; set; }
        public object IdSettleCustomer { get; set; }
        public bool HasRecordCredit { get; set; }
        public object Idclerk { get; set; }
        public object ID { get; set; }
        public dynamic Code { get; set; }
        public dynamic MarketingOrgan { get; set; }
        public dynamic Project { get; set; }
        public string IdmarketingOrgan { get; set; }
        public dynamic Warehouse { get; set; }
        public string Idwarehouse { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Memo { get; set; }

        /// <summary>A copy of the head with no lines.</summary>
        public object CloneHead()
        {
            RDRecordDTO head = (RDRecordDTO)MemberwiseClone();
            head.RDRecordDetails = new RDRecordDetailList();
            return head;
        }
    }
}
