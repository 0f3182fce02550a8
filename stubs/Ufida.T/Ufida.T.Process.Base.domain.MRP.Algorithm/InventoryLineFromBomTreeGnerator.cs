// Stand-in for Ufida.T.Process.Base.domain.MRP.Algorithm.InventoryLineFromBomTreeGnerator, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base.domain.MRP.Algorithm
{
    public class InventoryLineFromBomTreeGnerator
    {
        public void Execute(Ufida.T.Process.Base.Request req)
        {
            throw new NotImplementedException();
        }
    }
}
