// Stand-in for Ufida.T.MP.DTO.AbstractSyncReference, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class AbstractSyncReference
    {
        public void SyncReferenceProperty(IList<Ufida.T.EAP.Domains.DTO> dtoList)
        {
            throw new NotImplementedException();
        }

        public void SyncReferenceProperty(IList<Ufida.T.EAP.Domains.DTO> dtos, Ufida.T.AA.DTO.UnitDTO p1, string p2, string properties, string dependProperties)
        {
            throw new NotImplementedException();
        }
    }
}
