// Stand-in for Ufida.T.UA.MP.ManufactureOrder.ManufactureOrderSysncReference, which no part holds: the manufacture order
// lines' references, from their archives (AbstractSyncReference).
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class ManufactureOrderSysncReference : Ufida.T.UA.MP.AbstractSyncReference
    {
        /// <summary>Gives the lines their references (p1 is not read).</summary>
        public void SyncReferencePropertyForDetail(IList<Ufida.T.EAP.Domains.DTO> dtos, bool p1)
        {
            SyncReferenceProperty(dtos);
        }
    }
}
