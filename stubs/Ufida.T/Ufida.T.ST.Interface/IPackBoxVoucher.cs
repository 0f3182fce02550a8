// Stand-in for Ufida.T.ST.Interface.IPackBoxVoucher, which no part holds: the packing boxes' write-back from a sale delivery (written from its callers).
namespace Ufida.T.ST.Interface
{
    public interface IPackBoxVoucher
    {
        void UpdateBack(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, Ufida.T.SA.DTO.SaleDeliveryDTO oldDTO, string operateType);
    }
}
