// Stand-in for Ufida.T.ST.DTO.MultiLocationDetailDTO, which no part holds: written from its callers (the grid
// PositionInitMultiLocation). A voucher line's quantity in one of the warehouse's locations, in the base and the sub unit.
namespace Ufida.T.ST.DTO
{
    public class MultiLocationDetailDTO
    {
        public object ID { get; set; }
        public Ufida.T.AA.DTO.InvLocationDTO InvLocation { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? Quantity2 { get; set; }
    }
}
