// Stand-in for Ufida.T.ST.DTO.QueryParamDTO, which no part holds: written from its callers.

namespace Ufida.T.ST.DTO
{
    public class QueryParamDTO
    {
        public dynamic VoucherType { get; set; }
        public dynamic Inventory { get; set; }
        public dynamic Idinventory { get; set; }
        public dynamic ExistingQuantity { get; set; }
        public dynamic AvailableQuantity { get; set; }
        public dynamic ExistingCompositionQuantity { get; set; }
        public dynamic AvailableCompositionQuantity { get; set; }

        public void CopyDynamicPropsFromDto(Ufida.T.SA.DTO.SaleOrderDetailDTO detailDTO)
        {
            throw new System.NotImplementedException();
        }
    }
}
