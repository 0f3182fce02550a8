// Stand-in for Ufida.T.ST.Interface.ICurrentStock, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface ICurrentStock
    {
        Ufida.T.EAP.Data.UFTable GetCurrentPosition(Ufida.T.ST.DTO.QueryParamDTO queryParmDTO, List<string> invlocationids);

        void RebuildCurrentStock(string whereSql);

        void AddJobRebuildCurrentStock(string taskID, string whereSql);

        void GetVoucherCurentStock(Ufida.T.ST.DTO.QueryParamDTO paramDTO);

        void GetBatchVoucherCurentStock(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);
    }
}
