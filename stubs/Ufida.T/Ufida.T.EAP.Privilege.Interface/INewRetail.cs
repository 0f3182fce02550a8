// Stand-in for Ufida.T.EAP.Privilege.Interface.INewRetail, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface INewRetail
    {
        List<Ufida.T.AA.DTO.AliProductInventoryRelationDTO> GetConvertedMTProductList(string storeId, object p1);
    }
}
