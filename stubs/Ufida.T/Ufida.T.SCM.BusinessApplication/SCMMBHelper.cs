// Stand-in for Ufida.T.SCM.BusinessApplication.SCMMBHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.MP.DTO;

namespace Ufida.T.SCM.BusinessApplication
{
    public class SCMMBHelper
    {
        public Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> GetFreeItemsByInventoryIDs(List<string> invIds)
        {
            throw new NotImplementedException();
        }

        public bool IsHasWarehoseAuth(object ctx, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
