// Stand-in for Ufida.T.Process.Base.GetBomByInventoryAndMustInputFreeitemProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base
{
    public class GetBomByInventoryAndMustInputFreeitemProcessor
    {
        public dynamic Execute(Request request)
        {
            throw new NotImplementedException();
        }
    }
}
