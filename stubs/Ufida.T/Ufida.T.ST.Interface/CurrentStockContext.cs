// Stand-in for the stock module's current-stock context (ICurrentStockContext), which no part holds: the stock module's
// ledger of what vouchers add to or take from the stock to come is not rebuilt, so what it is told changes nothing here.
namespace Ufida.T.ST.Interface
{
    public class CurrentStockContext : ICurrentStockContext
    {
        public void Close(Ufida.T.MP.DTO.ManufactureOrderDTO forFinish) { }

        public void Open(Ufida.T.MP.DTO.ManufactureOrderDTO forUnfinish) { }

        public void BeforeUpdate(Ufida.T.MP.DTO.ManufactureOrderDTO copyOldDTO) { }

        public void Update(Ufida.T.MP.DTO.ManufactureOrderDTO copyOldDTO, Ufida.T.MP.DTO.ManufactureOrderDTO copyNewDTO) { }

        public void Delete(Ufida.T.MP.DTO.ManufactureOrderDTO cloneDto) { }

        public void Audit(Ufida.T.MP.DTO.ManufactureOrderDTO dto) { }

        public void Unaudit(Ufida.T.MP.DTO.ManufactureOrderDTO dto) { }

        public void Modify(Ufida.T.MP.DTO.ManufactureOrderDTO oldDTO, Ufida.T.MP.DTO.ManufactureOrderDTO dto) { }

        public void Create(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO) { }

        public void BeforeUpdate(Ufida.T.SA.DTO.SaleOrderDTO oldDTO) { }

        public void Delete(Ufida.T.SA.DTO.SaleOrderDTO oldSaleOrderDTO) { }

        public void Update(Ufida.T.SA.DTO.SaleOrderDTO oldSaleOrderDTO, Ufida.T.SA.DTO.SaleOrderDTO currentSaleOrderDTO) { }

        public void Audit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO) { }

        public void Unaudit(Ufida.T.SA.DTO.SaleOrderDTO oldDTO) { }

        public void Open(Ufida.T.SA.DTO.SaleOrderDTO newDTO) { }

        public void Close(Ufida.T.SA.DTO.SaleOrderDTO dtoCloned) { }
    }
}
