// Stand-in for Ufida.T.MP.DTO.SCMMBHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class SCMMBHelper
    {
        public Dictionary<string, dynamic> GetFreeItemsByInventoryIDs(List<string> invIds)
        {
            throw new NotImplementedException();
        }
    }
}
