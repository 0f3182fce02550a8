// Stand-in for Ufida.T.Process.Base.SyncReferenceProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base
{
    public class SyncReferenceProcessor
    {
        public void Execute(Request req)
        {
            throw new NotImplementedException();
        }
    }
}
