// Stand-in for Ufida.T.ST.Interface.ICurrentStockContext, which no part holds: written from its callers.
using System;

namespace Ufida.T.ST.Interface
{
    public interface ICurrentStockContext
    {
        void Close(Ufida.T.MP.DTO.ManufactureOrderDTO forFinish);

        void Open(Ufida.T.MP.DTO.ManufactureOrderDTO forUnfinish);

        void BeforeUpdate(Ufida.T.MP.DTO.ManufactureOrderDTO copyOldDTO);

        void Update(Ufida.T.MP.DTO.ManufactureOrderDTO copyOldDTO, Ufida.T.MP.DTO.ManufactureOrderDTO copyNewDTO);

        void Delete(Ufida.T.MP.DTO.ManufactureOrderDTO cloneDto);

        void Audit(Ufida.T.MP.DTO.ManufactureOrderDTO dto);

        void Unaudit(Ufida.T.MP.DTO.ManufactureOrderDTO dto);

        void Modify(Ufida.T.MP.DTO.ManufactureOrderDTO oldDTO, Ufida.T.MP.DTO.ManufactureOrderDTO dto);

        void Create(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void BeforeUpdate(Ufida.T.SA.DTO.SaleOrderDTO oldDTO);

        void Delete(Ufida.T.SA.DTO.SaleOrderDTO oldSaleOrderDTO);

        void Update(Ufida.T.SA.DTO.SaleOrderDTO oldSaleOrderDTO, Ufida.T.SA.DTO.SaleOrderDTO currentSaleOrderDTO);

        void Audit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Unaudit(Ufida.T.SA.DTO.SaleOrderDTO oldDTO);

        void Open(Ufida.T.SA.DTO.SaleOrderDTO newDTO);

        void Close(Ufida.T.SA.DTO.SaleOrderDTO dtoCloned);
    }
}
