// Stand-in for Ufida.T.ST.Interface.IProductReceive, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface IProductReceive
    {
        void GenerateProductRecFromManufactureForCyvaRia(IList<Ufida.T.MP.DTO.ManufactureOrderDTO> list, string p1, object p2);

        void BatchDeleteProductReceiveVoucher(IList<Ufida.T.MP.DTO.ManufactureOrderDTO> list);

        List<string> GetProductReceiveDetailExistsBatchNums(List<string> queryNums);

        Dictionary<string, int> AutoGenCreate(Ufida.T.MP.DTO.ManufactureReportDTO dto);

        Dictionary<string, int> AutoGenUpdate(Ufida.T.MP.DTO.ManufactureReportDTO oldDto, Ufida.T.MP.DTO.ManufactureReportDTO dto);
    }
}
