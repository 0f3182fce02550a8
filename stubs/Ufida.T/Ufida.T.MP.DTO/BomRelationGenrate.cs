// Stand-in for Ufida.T.MP.DTO.BomRelationGenrate, which no part holds: written from its callers. It writes a run's BOM
// relations (MP_BomRelation), which the BOM-tree stored procedures do: they are not rebuilt, so it refuses.
using System;

namespace Ufida.T.MP.DTO
{
    public class BomRelationGenrate
    {
        public void Execute(Ufida.T.Process.Base.Request request)
        {
            throw new NotSupportedException("The BOM relations are written by stored procedures, which are not rebuilt.");
        }
    }
}
