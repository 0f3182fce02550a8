// Stand-in for Ufida.T.UA.MP.ManufactureOrder.ProcessDispatchMaterialDetailToManufactureOrder, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class ProcessDispatchMaterialDetailToManufactureOrder
    {
        public List<Ufida.T.MP.DTO.ManufactureOrderDTO> ConvertToManufactureOrder(Ufida.T.MP.DTO.ProcessDispatchDTO processDispatch, Dictionary<string, object> parameters)
        {
            throw new NotImplementedException();
        }
    }
}
