// Stand-in for Ufida.T.UA.MP.AbstractSyncReference (MP's; Ufida.T.SA.DTO holds the one that SA's files and ManufactureOrderBP.7 name), which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP
{
    public class AbstractSyncReference
    {
        public void SyncReferenceProperty(IList<Ufida.T.EAP.Domains.DTO> dtoList)
        {
            throw new NotImplementedException();
        }
    }
}
