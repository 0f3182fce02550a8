// Stand-in for Ufida.T.UA.MP.ManufactureOrder.ManufactureOrderSysncReference, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class ManufactureOrderSysncReference
    {
        public void SyncReferencePropertyForDetail(IList<Ufida.T.EAP.Domains.DTO> dtos, bool p1)
        {
            throw new NotImplementedException();
        }
    }
}
