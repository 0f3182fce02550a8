// Stand-in for Ufida.T.UA.MP.ManufactureOrder.MaterialRDRecordToManufactureOrder, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class MaterialRDRecordToManufactureOrder
    {
        public IList<Ufida.T.MP.DTO.ManufactureOrderDTO> ConvertToManufactureOrder(Ufida.T.ST.DTO.RDRecordDTO rDRecord, Dictionary<string, object> parameters)
        {
            throw new NotImplementedException();
        }
    }
}
