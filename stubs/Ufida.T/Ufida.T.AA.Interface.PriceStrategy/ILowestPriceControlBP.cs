// Stand-in for Ufida.T.AA.Interface.PriceStrategy.ILowestPriceControlBP, which no part holds: written from its callers.

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public interface ILowestPriceControlBP
    {
        /// <summary>Whether the voucher's prices pass the lowest sale prices, with the lines that do not.</summary>
        Ufida.T.SA.DTO.SaleControlParameterDTO Execute(Ufida.T.SA.DTO.SADTO currentVoucherDTO, out System.Data.DataTable table);
    }
}
