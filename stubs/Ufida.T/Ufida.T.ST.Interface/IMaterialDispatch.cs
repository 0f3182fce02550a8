// Stand-in for Ufida.T.ST.Interface.IMaterialDispatch, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface IMaterialDispatch
    {
        void GenerateMaterialDispatchFromManufactureForCyvaRia(IList<Ufida.T.MP.DTO.ManufactureOrderDTO> list, string p1, object p2);

        void BatchDeleteMaterialDispatchVoucher(IList<Ufida.T.MP.DTO.ManufactureOrderDTO> list);
    }
}
