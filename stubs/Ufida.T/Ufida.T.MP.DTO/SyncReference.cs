// Stand-in for Ufida.T.MP.DTO.SyncReference, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SyncReference
    {
        public void SyncDTO(object row)
        {
            throw new NotImplementedException();
        }
    }
}
