// Stand-in for Ufida.T.MP.DTO.BomRelationGenrate, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class BomRelationGenrate
    {
        public void Execute(Ufida.T.Process.Base.Request request)
        {
            throw new NotImplementedException();
        }
    }
}
