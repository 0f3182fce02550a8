// Stand-in for Ufida.T.MP.BP.OpeationSku, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.BP
{
    public class OpeationSku
    {
        public Ufida.T.MP.DTO.Sku Sku { get; set; }
        public dynamic AvailableQuantity { get; set; }
        public decimal? OpeningQuantity { get; set; }
        public decimal? OpeningQuantitytemp { get; set; }
        public string Code { get; set; }
        public decimal? GrossDemand { get; set; }
        public int SortNo { get; set; }
        public decimal? ClosingQuantity { get; set; }
        public OpeationSku Parent { get; set; }
        public DateTime DemandingDate { get; set; }
        public int IsEnd { get; set; }
        public int ManufactureLeadTime { get; set; }
        public DateTime OperationDate { get; set; }
        public object IdInventory { get; set; }
        public int SuggestionType { get; set; }
        public string DistributeMemo { get; set; }
        public decimal SubSubItemQuantity { get; set; }
        public decimal SubMainItemQuantity { get; set; }
        public decimal? SubMainGrossDemand { get; set; }
        public decimal? ActualDemand { get; set; }
        public decimal? SuggestionQuantity { get; set; }
        public decimal? SubMainSubstituteQuantity { get; set; }
        public decimal? DistributeQuantity { get; set; }
        public int SubDistributeIndex { get; set; }
        public decimal? SubstituteQuantity { get; set; }
        public object MainSubstitutionStrategy { get; set; }
        public dynamic RequiredQuantity { get; set; }
        public dynamic ProduceQuantity { get; set; }
        public dynamic WasteRate { get; set; }
        public int IsComputed { get; set; }
        public decimal? YieldRate { get; set; }
        public decimal? ProduceBatch { get; set; }
        public object IsTop { get; set; }
        public dynamic ID { get; set; }
        public dynamic IdSubstituteDTO { get; set; }
        public int IsMadeSelf { get; set; }
        public int IsMadeRequest { get; set; }
        public decimal? ProduceMinBatch { get; set; }
        public int IsPurchase { get; set; }
        public decimal? ProcureBatch { get; set; }
        public decimal? ProcureMinBatch { get; set; }
        public dynamic IdComputeVoucher { get; set; }
        public dynamic IdSku { get; set; }
        public dynamic IdSourceDetailId { get; set; }
    }
}
