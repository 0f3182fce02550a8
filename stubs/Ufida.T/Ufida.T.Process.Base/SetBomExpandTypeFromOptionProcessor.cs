// Stand-in for Ufida.T.Process.Base.SetBomExpandTypeFromOptionProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base
{
    public class SetBomExpandTypeFromOptionProcessor
    {
        public void Execute(Request request)
        {
            throw new NotImplementedException();
        }
    }
}
