// Stand-in for Ufida.T.Process.Base.GetDefaultTaxProcess, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base
{
    public class GetDefaultTaxProcess
    {
        public dynamic Execute(Request request)
        {
            throw new NotImplementedException();
        }
    }
}
