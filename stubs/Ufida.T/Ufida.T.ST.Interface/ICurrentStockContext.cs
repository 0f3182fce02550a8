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
    }
}
