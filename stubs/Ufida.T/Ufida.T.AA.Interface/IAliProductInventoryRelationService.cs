// Stand-in for Ufida.T.AA.Interface.IAliProductInventoryRelationService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public interface IAliProductInventoryRelationService
    {
        void BulkBatchCreateAliProductInventoryRelationDTO(List<Ufida.T.AA.DTO.AliProductInventoryRelationDTO> reulst);

        List<Ufida.T.AA.DTO.AliProductInventoryRelationDTO> GetConvertedLSTProductList(object shopID, int pageIndex, int pageSize);

        List<Ufida.T.AA.DTO.AliProductInventoryRelationDTO> GetConvertedProductList(object shopID, int pageIndex1, int pageSize1, Dictionary<string, object> condtions);
    }
}
